/*
 * Keeps the map camera inside an x/y rectangle. The rectangle starts at the camera's own position
 * and grows to cover every stage of each area passed to ResizeMoveArea. FocusCamera clamps a point
 * to the rectangle and keeps the camera's z.
 */
using UnityEngine;

/// <summary>
/// The stage map camera: moves within the bounds of the opened areas and focuses on a point.
/// </summary>
public class MapCameraControl : MonoBehaviour
{
	Vector3 m_move_min;
	Vector3 m_move_max;

	void Awake()
	{
		// The bounds start as a single point, so FocusCamera before any ResizeMoveArea leaves the
		// camera's x and y where they began.
		m_move_min = m_move_max = transform.position;
	}

	//=========================================================
	//!	移動範囲をエリアのステージまで広げる
	//=========================================================
	public void ResizeMoveArea( GameObject area )
	{
		foreach ( GameObject stage in area.GetComponent<MapArea>().Stages )
		{
			Vector3 pos = stage.transform.position;
			// The bounds only grow: x 0..0 with a stage at x 5 becomes 0..5. Hidden stages count
			// too, since the whole Stages array is read.
			m_move_min = new Vector3( Mathf.Min( m_move_min.x, pos.x ), Mathf.Min( m_move_min.y, pos.y ), m_move_min.z );
			m_move_max = new Vector3( Mathf.Max( m_move_max.x, pos.x ), Mathf.Max( m_move_max.y, pos.y ), m_move_max.z );
		}
	}

	//=========================================================
	//!	移動範囲内でカメラを合わせる
	//=========================================================
	public void FocusCamera( Vector3 pos )
	{
		transform.position = new Vector3( Mathf.Clamp( pos.x, m_move_min.x, m_move_max.x ), Mathf.Clamp( pos.y, m_move_min.y, m_move_max.y ), transform.position.z );
	}
}
