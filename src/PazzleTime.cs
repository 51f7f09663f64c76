using UnityEngine;

public class PazzleTime : MonoBehaviour
{
}
