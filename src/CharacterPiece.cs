/*
 * Keeps a scene-persistent singleton, created from a bundle prefab, that maps piece ids to display
 * names and sprite names. Init fills the dictionary once from the atlas: the third underscore
 * field of each sprite name is the id, and the name comes from master data when it has been
 * received, otherwise from a built-in table. GetSpriteName builds names in the same format and
 * falls back to a fixed id for unknown pieces.
 */
using UnityEngine;
using System.Collections.Generic;
using net;

public class CharacterPiece : MonoBehaviour
{
	private static CharacterPiece s_inst = null;
	
	public static CharacterPiece GetInstance()
	{
		if( null == s_inst )
		{
			// Init runs only on creation, so the name table reflects master data as it was at that
			// moment.
			s_inst = ss_uo.GetInstance<CharacterPiece>( "BundlePrefab/CharacterPiece" );
			
			if( null != s_inst )
			{
				s_inst.Init();
			}
		}
		return s_inst;
	}
	
	public static void DestroyInstance()
	{
		if( null != s_inst )
		{
			Object.Destroy( s_inst.gameObject );
			s_inst = null;
		}
	}
	
	public static CharacterPiece Instance
	{
		get{ return GetInstance(); }
	}

	/// <summary>
	/// Returns the current instance or null, without creating one.
	/// </summary>
	public static CharacterPiece Inst
	{
		get{ return s_inst; }
	}

	public UIAtlas AtlasPiece;

	void Awake()
	{
		DontDestroyOnLoad( this );
	}
	
	// Use this for initialization
	void Start()
	{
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

	private bool				m_setup = false;

	public string Nameless = "いいね";
	private Dictionary<int,string>	m_name_dict = new Dictionary<int, string>();

	public void Init()
	{
		if( false == m_setup )
		{
			SetupList();
			m_setup = true;
		}
	}
	
	private void SetupList()
	{
		foreach( UISpriteData sprite in AtlasPiece.spriteList )
		{
			string[] elem = sprite.name.Split('_');
			
			if( elem.Length > 2 )
			{
				int id = int.Parse( elem[2] );
				
				// Id 0 is skipped, and each id is added once even though several face sprites
				// share it.
				if( id != 0 )
				{
					if( !m_name_dict.ContainsKey( id ) )
					{
						string name = GetMasterName( id );
						if( name != null )
						{
							m_name_dict.Add( id, name );
							ss_DebugLog.I( "Piece " + id + " : " + name, true );
						}
					}
				}
			}
		}
		ss_DebugLog.I( "Piece list count = " + m_name_dict.Count, true );
	}
	private string GetMasterName( int id )
	{
		if( WebMasterData.Instance.IsRecv == true )
		{
			// The master id is the number padded to four digits, e.g. 7 becomes "chr_0007"; no
			// match falls through to Nameless.
			MasterCharacter chara = WebMasterData.Instance.Master.masterCharacter.Find( (dt) => { return dt.id == "chr_" + id.ToString( "0000" ); } );
			
			if( chara != null )
			{
				return chara.name;
			}
		}
		else
		{
			string[] piece =
			{
				"らぁら",
				"みれぃ",
				"そふぃ",
				"シオン",
				
				"ドロシー",
				"レオナ",
				"ファルル",
				"コスモ",
				
				"めざめのファルル",
				"みかん",
				"あろま",
				"ふわり",
				"あじみ",
				"ひびき",
			};
			
			// The table is indexed by id-1, e.g. id 3 reads entry 2; ids past the end return
			// Nameless.
			int idx = Mathf.Max( id - 1, 0 );
			if( idx < piece.Length )
			{
				return piece[idx];
			}
		}
		
		return Nameless;
		
	}

	public string GetPieceCharaName( int id )
	{
		if( m_name_dict.ContainsKey( id ) == true )
		{
			return m_name_dict[id];
		}
		else
		{
			return Nameless;
		}
	}
	
	public bool HasPieceCharaName( int id )
	{
		return m_name_dict.ContainsKey( id );
	}
	
	public int[] GetPieceCharaArray()
	{
		// Keys come out in dictionary enumeration order, which is not sorted.
		int[] ary = new int[ m_name_dict.Keys.Count ];
		m_name_dict.Keys.CopyTo(ary, 0);
		
		return ary;
	}

	public string GetSpriteName( int id, int face = 1 )
	{
		if( false == HasPieceCharaName( id ) )
		{
			// Unregistered ids fall back to sprite id 1002.
			id = 1002;// アップ君クラス
		}
		
		// Faces 1..5 are padded to two digits, e.g. id 3 face 2 gives "PZL_chara_0003_02"; any
		// other face uses "_01".
		if( face > 0 && face <= 5 )
		{
			return "PZL_chara_" + id.ToString("0000") + "_" + face.ToString("00");
		}
		else
		{
			return "PZL_chara_" + id.ToString("0000") + "_01";
		}
	}
	
	public void SetupSprite( UISprite uis, int id, int face = 1 )
	{
		uis.atlas = AtlasPiece;
		uis.spriteName = GetSpriteName( id, face );
	}
}
