using UnityEngine;

public class MapCameraControl : MonoBehaviour
{
}
