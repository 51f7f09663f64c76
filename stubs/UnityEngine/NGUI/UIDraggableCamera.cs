// Stand-in for NGUI's UIDraggableCamera: a scroll view camera; scale 0 on an axis stops dragging on it.
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class UIDraggableCamera : MonoBehaviour
{
	public Vector2 scale = new Vector2(1f, 1f);

	/// <summary>
	/// Press or release of the drag; there is no drag momentum to stop or bounds to spring back to.
	/// </summary>
	public void Press(bool isPressed)
	{
	}
}
