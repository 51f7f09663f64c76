// Stand-in for NGUI's UICamera: marks the camera that shows the interface; touches come from the host.
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class UICamera : MonoBehaviour
{
}
