/*
 * Keeps map areas as children of this object, finds them by name suffix, and loads and parents
 * them from an asset bundle or Resources when they are missing. Each area gets PushStage as its
 * stage-creation callback. Awake caches the scene's camera and road, and OpenAreaOther and
 * PushStage use them later.
 */
using UnityEngine;
using System.Collections.Generic;

public class MapAreaManager : MonoBehaviour
{
  public MapArea FirstArea = null;
  MapCameraControl m_map_camera = null;
  MapRoad m_road = null;

  // Use this for initialization
	void Awake()
	{
    m_map_camera = FindObjectOfType( typeof( MapCameraControl ) ) as MapCameraControl;
    m_road = FindObjectOfType( typeof( MapRoad ) ) as MapRoad;
	}

  void Start()
  {
    if ( FirstArea != null )
    {
      // FirstArea is not loaded through AddArea, so its callback has to be registered here.
      FirstArea.SetFuncUserCreate( PushStage );
    }
  }
  
  // Update is called once per frame
	void Update()
	{
	}

  void FixedUpdate()
  {
  }

	void LateUpdate()
	{
  }

  //=========================================================
  //!	エリアを開く（他でアクセスしたエリアの最初を開く）
  //=========================================================
  public GameObject OpenAreaOther( GameObject obj_f, int area, int stage = -1 )
  {
    GameObject obj_area = GetAreaObject( area );
    if ( obj_area == null )
    {
      // LoadArea parents the clone here, so later GetAreaObject calls find it.
      obj_area = LoadArea( area );
    }
    if ( obj_area )
    {
      MapArea map_area = obj_area.GetComponent<MapArea>();
      if ( map_area != null )
      {
        if ( map_area.OpenArea( obj_f, stage ) )
        {
          // The camera bounds are resized to the area before focusing, and focus goes to the
          // area's FirstStage whatever stage was passed.
          m_map_camera.ResizeMoveArea( obj_area );
          m_map_camera.FocusCamera( map_area.GetStagePos( map_area.FirstStage ) );
          return obj_area;
        }
        else
        {
          // -1 is the default and means the area's first stage.
          if ( stage == -1 ) { stage = map_area.FirstStage; }
          map_area.OpenStage( obj_f, stage );
        }
      }
    }
    return null;
  }

  GameObject LoadArea( int num )
  {
    GameObject obj = null;
    // The asset bundle is used once its loader is ready; until then the same asset comes from the
    // Resources path.
    if ( AssetBundleLoader.GetInstance().IsReady() )
    {
      obj = AssetBundleLoader.Instance.Load("MapArea", "Area_" + num ) as GameObject;
    }
    else
    {
      obj = Resources.Load ("Bundle/MapArea/Area_" + num ) as GameObject;
    }
    if( obj )
    {
      ss_u.PRINT( "Load Area_" + num );
      GameObject cloneObj = Instantiate( obj );
      // Instantiate appends "(Clone)" to the name, which would break the suffix lookup.
      cloneObj.name = obj.name ;
      AddArea( cloneObj.GetComponent<MapArea>() );
      return cloneObj;
    }
    return null;
  }

  //=========================================================
  //!	エリア追加
  //=========================================================
  void AddArea( MapArea area )
  {
    // With worldPositionStays false, the prefab's local position is kept relative to this manager.
    area.transform.SetParent( transform, false );
    area.SetFuncUserCreate( PushStage );
  }

  //=========================================================
  //!	エリア情報取得
  //=========================================================
  public GameObject GetAreaObject( int area )
  {
    // Areas are found by a "_" + number suffix in child names, which is why LoadArea keeps the
    // clone's name equal to the asset name "Area_N".
    foreach ( Transform child in transform )
    {
      // Area 1 matches "Area_1" but not "Area_11", because the last two characters there are "11";
      // the first matching child wins.
      if ( child.name.EndsWith( "_" + area, System.StringComparison.Ordinal ) ) { return child.gameObject; }
    }
    return null;
  }

  //=========================================================
  //!	マップステージ情報を取得
  //=========================================================
  public GameObject GetStageObject( int area, int stage )
  {
    GameObject obj_area = GetAreaObject( area );
    if ( obj_area )
    {
      GameObject obj_stage = obj_area.GetComponent<MapArea>().GetStage( stage );
      if ( obj_stage )
      {
        return obj_stage;
      }
    }
    return null;
  }

  //=========================================================
  //!	ステージの存在確認
  //=========================================================
  public bool IsExistStage( int area, int stage )
  {
    GameObject obj = GetStageObject( area, stage );
    if ( obj )
    {
      // A stage object that exists but is inactive counts as not existing.
      return obj.activeSelf;
    }
    return false;
  }

  //=========================================================
  //!	マップステージを生成する為の空きスペースを探す
  //=========================================================
  void PushStage( MapArea area, GameObject obj, int stage )
  {
    MapStageOpenData data = area.GetStageOpenData( stage );
    if ( data != null )
    {
      // Only the first entry with no road yet is opened. With roads for entry 0 but not entry 1,
      // the call is OpenNext(obj, stage, 1). If every entry has a road, nothing opens.
      for ( int i=0; i<data.List.Length; i++ )
      {
        MapStageOpenDataUnit unit = data.List[ i ];
        GameObject road = m_road.GetRoad( area.GetAreaNum(), stage, unit.Area, unit.Stage );
        if ( road == null )
        {
          area.OpenNext( obj, stage, i );
          break;
        }
      }
    }
    else
    {
      // Stages without open data use the overload that takes the stage alone.
      area.OpenNext( stage );
    }
  }
}
