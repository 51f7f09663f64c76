using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The roads drawn between stages on the stage map.
/// </summary>
public class MapRoad : MonoBehaviour
{
	Dictionary<string, GameObject> m_roads = new Dictionary<string, GameObject>();

	static string GetRoadName( int area_from, int stage_from, int area_to, int stage_to )
	{
		return "Road_" + area_from + "_" + stage_from + "_" + area_to + "_" + stage_to;
	}

	/// <summary>
	/// The road from one stage to another, or null when there is none yet.
	/// </summary>
	public GameObject GetRoad( int area_from, int stage_from, int area_to, int stage_to )
	{
		GameObject road;
		m_roads.TryGetValue( GetRoadName( area_from, stage_from, area_to, stage_to ), out road );
		return road;
	}

	//=========================================================
	//!	道を引く（既にあればそのまま）
	//=========================================================
	public GameObject CreateRoad( int area_from, int stage_from, int area_to, int stage_to, Vector3 pos_from, Vector3 pos_to )
	{
		GameObject road = GetRoad( area_from, stage_from, area_to, stage_to );
		if ( road == null )
		{
			road = new GameObject( GetRoadName( area_from, stage_from, area_to, stage_to ) );
			road.transform.SetParent( transform, false );
			road.transform.position = ( pos_from + pos_to ) * 0.5f;
			m_roads[ road.name ] = road;
		}
		return road;
	}
}
