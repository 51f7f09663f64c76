using UnityEngine;

/// <summary>
/// One area of the stage map (prefab "Area_N"): holds its stage objects, opens them, and says which
/// stages a cleared stage opens next.
/// </summary>
public class MapArea : MonoBehaviour
{
	public int FirstStage;

	System.Action<MapArea, GameObject, int> m_func_user_create;

	public void SetFuncUserCreate( System.Action<MapArea, GameObject, int> func )
	{
		m_func_user_create = func;
	}

	public int GetAreaNum()
	{
		throw new System.NotImplementedException( "MapArea.GetAreaNum: area number" );
	}

	public GameObject GetStage( int stage )
	{
		throw new System.NotImplementedException( "MapArea.GetStage: stage object" );
	}

	public Vector3 GetStagePos( int stage )
	{
		throw new System.NotImplementedException( "MapArea.GetStagePos: stage position" );
	}

	public MapStageOpenData GetStageOpenData( int stage )
	{
		throw new System.NotImplementedException( "MapArea.GetStageOpenData: stage open data" );
	}

	public bool OpenArea( GameObject obj_from, int stage )
	{
		throw new System.NotImplementedException( "MapArea.OpenArea: opening the area" );
	}

	public void OpenStage( GameObject obj_from, int stage )
	{
		throw new System.NotImplementedException( "MapArea.OpenStage: opening a stage" );
	}

	public void OpenNext( GameObject obj, int stage, int index )
	{
		throw new System.NotImplementedException( "MapArea.OpenNext: opening a listed next stage" );
	}

	public void OpenNext( int stage )
	{
		throw new System.NotImplementedException( "MapArea.OpenNext: opening the next stage" );
	}
}
