/*
 * An area's stage objects are hidden on Awake and shown as they open. OpenArea opens the area
 * once, at its first stage or a given one. OpenStage shows a stage and has MapRoad draw a road
 * from the stage it was opened from. The two OpenNext overloads open a stage inside this area or
 * hand the opening to MapAreaManager for another area. A stage number maps to a Stages index by
 * subtracting FirstStage, and a tap on a stage goes to the callback set by SetFuncUserCreate.
 */
using UnityEngine;

/// <summary>
/// One area of the stage map (prefab "Area_N"): holds its stage objects, opens them, and says which
/// stages a cleared stage opens next.
/// </summary>
public class MapArea : MonoBehaviour
{
	/// <summary>
	/// This is the stage number of Stages[0]. With FirstStage 11, stage 13 is Stages[2].
	/// </summary>
	public int FirstStage;
	public int AreaNum;							// エリア番号
	public GameObject[] Stages;					// ステージ（FirstStage から順に）
	public MapStageOpenData[] OpenData;			// 複数開放するステージ

	System.Action<MapArea, GameObject, int> m_func_user_create;
	MapAreaManager m_manager;
	MapRoad m_road;
	MapCameraControl m_map_camera;
	/// <summary>
	/// OpenArea sets this flag. When something has opened the area before Start runs, Start neither
	/// opens it again nor moves the camera.
	/// </summary>
	bool m_open;

	void Awake()
	{
		m_manager = FindObjectOfType( typeof( MapAreaManager ) ) as MapAreaManager;
		m_road = FindObjectOfType( typeof( MapRoad ) ) as MapRoad;
		m_map_camera = FindObjectOfType( typeof( MapCameraControl ) ) as MapCameraControl;
		// ステージは開くまで隠す
		foreach ( GameObject stage in Stages )
		{
			stage.SetActive( false );
		}
	}

	void Start()
	{
		// シーンに置かれたエリアは最初のステージを開いておく
		if ( !m_open )
		{
			OpenArea( null, -1 );
			m_map_camera.ResizeMoveArea( gameObject );
			m_map_camera.FocusCamera( GetStagePos( FirstStage ) );
		}
	}

	public void SetFuncUserCreate( System.Action<MapArea, GameObject, int> func )
	{
		m_func_user_create = func;
	}

	//=========================================================
	//!	ステージのボタン
	//=========================================================
	public void PushStage( GameObject self )
	{
		// The callback must be set before the first tap. The stage number comes from the tapped
		// object's position in Stages.
		m_func_user_create( this, self, GetStageNum( self ) );
	}

	public int GetAreaNum()
	{
		return AreaNum;
	}

	int GetStageNum( GameObject obj )
	{
		// IndexOf gives -1 for an object that is not in Stages, so such an object yields
		// FirstStage - 1.
		return FirstStage + System.Array.IndexOf( Stages, obj );
	}

	public GameObject GetStage( int stage )
	{
		int i = stage - FirstStage;
		return ( i >= 0 && i < Stages.Length ) ? Stages[ i ] : null;
	}

	public Vector3 GetStagePos( int stage )
	{
		return GetStage( stage ).transform.position;
	}

	public MapStageOpenData GetStageOpenData( int stage )
	{
		foreach ( MapStageOpenData data in OpenData )
		{
			if ( data.Stage == stage )
			{
				return data;
			}
		}
		return null;
	}

	//=========================================================
	//!	エリアを開く（開いていれば false）
	//=========================================================
	public bool OpenArea( GameObject obj_from, int stage )
	{
		if ( m_open )
		{
			return false;
		}
		m_open = true;
		// -1 stands for the area's first stage.
		OpenStage( obj_from, ( stage == -1 ) ? FirstStage : stage );
		return true;
	}

	//=========================================================
	//!	ステージを開き、元のステージから道を引く
	//=========================================================
	public void OpenStage( GameObject obj_from, int stage )
	{
		GameObject obj = GetStage( stage );
		obj.SetActive( true );
		if ( obj_from != null )
		{
			// The source area is read from the parent of the stage object, so a stage must be a
			// direct child of its area.
			MapArea area_from = obj_from.transform.parent.GetComponent<MapArea>();
			m_road.CreateRoad( area_from.GetAreaNum(), area_from.GetStageNum( obj_from ), AreaNum, stage, obj_from.transform.position, obj.transform.position );
		}
	}

	//=========================================================
	//!	開放データの index 番目を開く
	//=========================================================
	public void OpenNext( GameObject obj, int stage, int index )
	{
		// index chooses one entry from the list that the stage's open data holds for it.
		// GetStageOpenData returns null when no entry matches the stage.
		MapStageOpenDataUnit unit = GetStageOpenData( stage ).List[ index ];
		if ( unit.Area == AreaNum )
		{
			OpenStage( obj, unit.Stage );
		}
		else
		{
			m_manager.OpenAreaOther( obj, unit.Area, unit.Stage );
		}
	}

	//=========================================================
	//!	次のステージを開く（エリアの最後なら次のエリア）
	//=========================================================
	public void OpenNext( int stage )
	{
		if ( GetStage( stage + 1 ) != null )
		{
			OpenStage( GetStage( stage ), stage + 1 );
		}
		else
		{
			// Past the area's last stage, area AreaNum + 1 is opened from this stage's object.
			m_manager.OpenAreaOther( GetStage( stage ), AreaNum + 1 );
		}
	}
}
