using UnityEngine;

public class MapArea : MonoBehaviour
{
}
