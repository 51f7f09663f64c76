using UnityEngine;

/// <summary>
/// The roads drawn between stages on the stage map.
/// </summary>
public class MapRoad : MonoBehaviour
{
	/// <summary>
	/// The road from one stage to another, or null when there is none yet.
	/// </summary>
	public GameObject GetRoad( int area_from, int stage_from, int area_to, int stage_to )
	{
		throw new System.NotImplementedException( "MapRoad.GetRoad: road lookup" );
	}
}
