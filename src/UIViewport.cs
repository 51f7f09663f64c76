using UnityEngine;

/// <summary>
/// Attaching this script to a camera lets you specify a region of the screen that will be occupied by the source camera.
/// Think of this as a "target rect" you get to specify and adjust on the fly while the game is still running.
/// </summary>

[RequireComponent(typeof(Camera))]
[AddComponentMenu("NGUI/UI/Viewport Camera")]
[ExecuteInEditMode]
public class UIViewport : MonoBehaviour
{
	public Camera sourceCamera;
	public Transform topLeft;
	public Transform bottomRight;
	public float fullSize = 1f;

	Camera mCam;

	void Start ()
	{
		mCam = GetComponent<Camera>();

		if (sourceCamera == null)
			sourceCamera = Camera.main;
	}

	void LateUpdate()
	{
		if (topLeft != null && bottomRight != null)
		{
			// Only the top-left marker's active state turns the camera on or off.
			if(topLeft.gameObject.activeInHierarchy)
			{
				Vector3 start = sourceCamera.WorldToScreenPoint(topLeft.position);
				Vector3 end   = sourceCamera.WorldToScreenPoint(bottomRight.position);
				// Viewport values are 0..1 from the bottom left, so y and height come from the
				// lower corner. For example, on 800x600 with start (100,500) and end (300,200),
				// the rect is (0.125, 0.333, 0.25, 0.5).
				Rect rect     = new Rect(start.x / Screen.width, end.y / Screen.height, (end.x - start.x) / Screen.width, (start.y - end.y) / Screen.height);
				// fullSize applies when the rect spans the full screen height.
				float size    = fullSize * rect.height;

				if (rect != mCam.rect) mCam.rect = rect;
				if (mCam.orthographicSize != size) mCam.orthographicSize = size;

				mCam.enabled = true;
			}
			else
			{
				mCam.enabled = false;
			}
		}
	}
}
