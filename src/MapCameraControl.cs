using UnityEngine;

/// <summary>
/// The stage map camera: moves within the bounds of the opened areas and focuses on a point.
/// </summary>
public class MapCameraControl : MonoBehaviour
{
	public void ResizeMoveArea( GameObject area )
	{
		throw new System.NotImplementedException( "MapCameraControl.ResizeMoveArea: camera bounds" );
	}

	public void FocusCamera( Vector3 pos )
	{
		throw new System.NotImplementedException( "MapCameraControl.FocusCamera: camera focus" );
	}
}
