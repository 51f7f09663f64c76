using UnityEngine;

public class MapRoad : MonoBehaviour
{
}
