/*
 * Lays out a grid and resets its scroll camera. After repositioning the grid, it moves the camera
 * down by half the viewport height and presses the drag camera. It then turns off vertical
 * dragging when the active rows fit inside the view.
 */
using UnityEngine;


public class ScrollViewGrid : MonoBehaviour
{
	public static void InitView(Transform grid_obj, Camera view_camera)
	{
		UIGrid grid = grid_obj.GetComponent<UIGrid>();
		grid.Reposition();
	
		UIViewport viewport = view_camera.GetComponent<UIViewport>();
		Vector3 topLeftPos = viewport.topLeft.localPosition;
		Vector3 bottomRightPos = viewport.bottomRight.localPosition;
		float viewHeight = Mathf.Abs(topLeftPos.y - bottomRightPos.y);
		float halfHeight = -(viewHeight/2.0f);
	
		Vector3 pos = view_camera.transform.localPosition;
		pos.y = halfHeight;
		view_camera.transform.localPosition = pos;
	
		UIDraggableCamera dragCamera = view_camera.GetComponent<UIDraggableCamera>();
		dragCamera.Press(true);

		int cnt = 0;
		for(int i=0;i < grid_obj.childCount;i++)
		{
			if(grid_obj.GetChild(i).gameObject.activeSelf == true)
			{
				cnt++;
			}
		}
		Vector2 scale = dragCamera.scale;
		int line = Mathf.CeilToInt((float)cnt/(float)grid.maxPerLine);
		// Example: 7 active items at 3 per line give 3 rows. At a cell height of 100 that is 300,
		// so a view 400 high gets scale.y 0 and cannot scroll vertically.
		if(line * grid.cellHeight < viewHeight)
		{
			scale.y = 0.0f;
		}
		else
		{
			scale.y = 1.0f;
		}
		dragCamera.scale = scale;
	}
}
