/*
 * Holds the catalogue of puzzle skills and fires them during a puzzle. The catalogue m_list is
 * filled in one of two ways: Setup builds it offline from the inspector arrays, or RecvMaster
 * builds it from server master data, packing each master row's fields into a PazzleSkillData whose
 * Param layout depends on the skill type. SetupPazzle then finds the puzzle's scene components and
 * fills four slots from the selected team, and it must run before GetSlotData or UseSkill.
 * UseSkill(slot) stores the chosen data and plays a cut-in. Only when the cut-in calls back are
 * the main effect and then any added effect applied to the time, board, lot, score or tension
 * objects.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// PazzleSkill.
/// </summary>
public class PazzleSkill : MonoBehaviour
{
	/// <summary>
	/// Values index m_slot directly. CHARA_0 to CHARA_2 hold character skills, and MAKING (index 3)
	/// gets the making cut-in and voice.
	/// </summary>
	public enum SkillSlotNum
	{
		CHARA_0 = 0,
		CHARA_1,
		CHARA_2,
		MAKING ,
	}

	/// <summary>
	/// Master type_id values are cast straight into this enum, so the numeric values matter: 1 to
	/// 15 (TIME_STOP through RANDOM) are personal skills read from masterSkill, and anything higher
	/// is read from masterDorama.
	/// </summary>
	public enum SkillType
	{
		NONE = 0,
		TIME_STOP,
		TENSION_UP,
		LOT_DOWN,
		CHANGE_BOMB,
		PAIR,
		GIRTH,
		ERASE_RAND,
		ERASE_SQUARE,
		ERASE_LINE_X,
		ERASE_LINE_Y,
		ERASE_CROSS,
		ERASE_UPPER,
		ERASE_LOWER,
		LOT_DESIGN,
		RANDOM,
		MK_TIME_STOP,
		MK_TENSION_UP,
		MK_PRESENT,
		MK_GET_COIN,
		MK_GET_SCORE,
		MK_FEVER,
		MK_PATTERN,
		MK_FILL,
		VALUE,
	}

	/// <summary>
	/// Equals (int)RANDOM, so a test of &lt;= PERSONAL_SKILL_TAIL includes RANDOM and a test of
	/// &lt; excludes it.
	/// </summary>
	public const int PERSONAL_SKILL_TAIL= 15;
	public const int SKILL_SLOT_COUNT	= 4;

	public PazzleSkillData[] Personal = new PazzleSkillData[1];
	public PazzleSkillData[] Making = new PazzleSkillData[1];
	/// <summary>
	/// Skill ids used per slot by SetupPazzle when no CharacterData is found in the scene.
	/// </summary>
	public int[] DebugSlotArray = new int[SKILL_SLOT_COUNT];

	/// <summary>
	/// Together with m_skill_end_callback, carries the chosen skill and its callback from
	/// UseSkill(slot) across the cut-in to the parameterless UseSkill.
	/// </summary>
	private PazzleSkillData			m_current;
	private Action					m_skill_end_callback;
	/// <summary>
	/// Both Setup and RecvMaster set this, so once master data has been received a later Setup
	/// leaves m_list alone.
	/// </summary>
	private bool					m_setup;
	private PazzleTime				m_time;
	private PazzleBlockRoot			m_root;
	private PazzleBlockLot			m_lot;
	private PazzleScore				m_score;
	private PazzleTensionGauge		m_tension_gauge;
	private PazzleCutin				m_cutin;

	private List< PazzleSkillData >		m_list = new List< PazzleSkillData >();
	/// <summary>
	/// Holds SKILL_SLOT_COUNT entries after SetupPazzle and is empty after ReleasePazzle.
	/// </summary>
	private List< PazzleSkillSlotData >	m_slot = new List< PazzleSkillSlotData >();

	/// <summary>
	/// The s inst.
	/// </summary>
	static PazzleSkill s_inst = null;

	/// <summary>
	/// Gets the instance.
	/// </summary>
	/// <returns>The instance.</returns>
	public static PazzleSkill GetInstance()
	{
		if(s_inst == null)
		{
			// The first call fetches the instance through ss_uo.GetInstance with this resource
			// path, and s_inst caches it for later calls.
			s_inst = ss_uo.GetInstance<PazzleSkill>("Pazzle/PazzleSkillData");
		}
		return s_inst;
	}

	/// <summary>
	/// Gets the instance.
	/// </summary>
	/// <value>The instance.</value>
	public static PazzleSkill Instance { get { return GetInstance(); } }

	/// <summary>
	/// Awake this instance.
	/// </summary>
	private void Awake()
	{
		// Keeps this object, and with it m_list, across scene loads, so loaded skill data survives
		// into each puzzle scene.
		DontDestroyOnLoad(this);
	}

	/// <summary>
	/// Start this instance.
	/// </summary>
	private void Start()
	{
		// デバッグの場合のみ
		if( !SceneGame.IsServerConnect() )
		{
			// Without a server connection, the inspector arrays are the only data source.
			Setup();
		}
	}

	/// <summary>
	/// Update this instance.
	/// </summary>
	private void Update()
	{
	}

	/// <summary>
	/// Raises the fixed update event.
	/// </summary>
	private void FixedUpdate()
	{
	}

	/// <summary>
	/// Lates the update.
	/// </summary>
	private void LateUpdate()
	{
	}

	/// <summary>
	/// Setup this instance.
	/// </summary>
	public void Setup()
	{
		if(!m_setup)
		{
			m_list.Clear();
			foreach(var dt in Personal)
			{
				// The prefix keeps entries from the two arrays apart for GetData(string); for
				// example, Id 3 becomes "SK_3" in one array and "MK_3" in the other.
				dt.DataId = "SK_"+dt.Id;
				m_list.Add(dt);
			}
			foreach(var dt in Making)
			{
				dt.DataId = "MK_"+dt.Id;
				m_list.Add(dt);
			}
			m_setup = true;
		}
	}

	/// <summary>
	/// Recvs the master.
	/// </summary>
	public void RecvMaster()
	{
		net.ResponseMasterGetList master = WebMasterData.Instance.Master;

		// ここでコピーするからResetが必要
		m_list.Clear();
		// Rows rejected by the converters (null) are skipped. Skill rows go in before dorama rows,
		// so GetData(int) finds the personal skill first when ids collide.
		foreach(net.MasterSkill skill in master.masterSkill)
		{
			PazzleSkillData dt = GetMasterSkill(skill);
			if(dt != null)
			{
				m_list.Add(dt);
			}
		}
		foreach(net.MasterDorama dorama in master.masterDorama)
		{
			PazzleSkillData dt = GetMasterDorama(dorama);
			if(dt != null)
			{
				m_list.Add(dt);
			}
		}
		m_setup = true;
	}

	/// <summary>
	/// Gets the master skill.
	/// </summary>
	/// <returns>The master skill.</returns>
	private PazzleSkillData GetMasterSkill(net.MasterSkill ms)
	{
		if( !WebMasterData.CheckDataType( ms.data_type ) ){ return null; }	// 運営なので仮にtypeを使って対応する
		
		PazzleSkillData dt = null;
		// Only type_id 1 to 15 becomes a personal skill here; any other row returns null and is
		// left to GetMasterDorama.
		if( ms.type_id>0
		&&  ms.type_id<=PERSONAL_SKILL_TAIL )
		{
			dt = new PazzleSkillData();

			dt.Type		= (SkillType)ms.type_id;
			dt.DataId	= ms.id;

			var id_par	= ms.id.Split('_');
			// Id is the third '_'-separated part, e.g. "a_b_12" gives 12. Fewer parts give 0, and
			// a non-numeric part makes int.Parse throw.
			dt.Id		= id_par.Length>2 ? int.Parse(id_par[2]) : 0;
			dt.Name		= ms.name;
			dt.Desc		= ms.description;
			// A missing or non-positive charge rate defaults to 100.
			dt.ChargeRate = ms.charge_rate<=0 ? 100 : ms.charge_rate;

			var p = new List<int>();
			// This per-type Param layout must match how UseSkill(SkillType, int[], Action) reads
			// it: Param[0] as num0 and Param[1..6] as num3..num8. RANDOM stores no Param, only
			// IdArray.
			switch(dt.Type)
			{
				case SkillType.TIME_STOP:
				case SkillType.TENSION_UP:		// 停止秒数
					p.Add(ms.value);
					break;
				case SkillType.LOT_DOWN:
					p.Add(ms.value);
					p.Add(ms.duration_time);
					break;
				case SkillType.CHANGE_BOMB:
				case SkillType.PAIR:
				case SkillType.GIRTH:
				case SkillType.ERASE_RAND:
					p.Add(ms.value);
					break;
				case SkillType.ERASE_SQUARE:
					p.Add(ms.range_x);
					p.Add(ms.range_y);
					break;
				case SkillType.ERASE_LINE_X:
					p.Add(ms.range_x);
					break;
				case SkillType.ERASE_LINE_Y:
					p.Add(ms.range_y);
					break;
				case SkillType.ERASE_CROSS:
					p.Add(ms.range_x);
					p.Add(ms.range_y);
					break;
				case SkillType.ERASE_UPPER:
				case SkillType.ERASE_LOWER:
					p.Add(ms.range_x);
					break;
				case SkillType.LOT_DESIGN:
					p.Add(ms.duration_time);
					p.Add(ms.chara_piece1);
					p.Add(ms.chara_piece2);
					p.Add(ms.chara_piece3);
					p.Add(ms.chara_piece4);
					p.Add(ms.chara_piece5);
					p.Add(ms.chara_piece6);
					break;
				case SkillType.RANDOM:
					var arr = new List<string>();
					if( !string.IsNullOrEmpty(ms.skill1_id) ){ arr.Add(ms.skill1_id); }
					if( !string.IsNullOrEmpty(ms.skill2_id) ){ arr.Add(ms.skill2_id); }
					if( !string.IsNullOrEmpty(ms.skill3_id) ){ arr.Add(ms.skill3_id); }
					if( !string.IsNullOrEmpty(ms.skill4_id) ){ arr.Add(ms.skill4_id); }
					if( !string.IsNullOrEmpty(ms.skill5_id) ){ arr.Add(ms.skill5_id); }
					// Empty ids are dropped, so IdArray holds zero to five ids in order;
					// GetPersonalRandom draws from these.
					dt.IdArray = arr.ToArray();
					break;
			}
			dt.Param = p.ToArray();

			// The white effect becomes a second effect that UseSkillAdd runs after the main one.
			dt.TypeAdd	= (SkillType)ms.whiteeffect_type;
			dt.ParamAdd	= new int[]{ ms.whiteeffect_value };
		}

		return dt;
	}

	/// <summary>
	/// Gets the master dorama.
	/// </summary>
	/// <returns>The master dorama.</returns>
	private PazzleSkillData GetMasterDorama(net.MasterDorama md)
	{
		if( !WebMasterData.CheckDataType( md.data_type ) ){ return null; }	// 運営なので仮にtypeを使って対応する
		
		PazzleSkillData dt = null;
		// Only type_id above 15 becomes a making skill.
		if( md.type_id>PERSONAL_SKILL_TAIL )
		{
			dt = new PazzleSkillData();

			dt.Type		= (SkillType)md.type_id;
			dt.DataId	= md.id;

			var id_par	= md.id.Split('_');
			// Here the id number is the second part, e.g. "a_7" gives 7.
			dt.Id		= id_par.Length>1 ? int.Parse(id_par[1]) : 0;
			dt.Name		= md.name;
			dt.Desc		= md.description;

			var p = new List<int>();
			switch(dt.Type)
			{
				case SkillType.MK_TIME_STOP:
					p.Add(md.duration_time);
					break;
				case SkillType.MK_TENSION_UP:
				case SkillType.MK_PRESENT:
				case SkillType.MK_GET_COIN:
				case SkillType.MK_GET_SCORE:
					p.Add(md.value);
					break;
				// Needs no parameters, so Param stays empty.
				case SkillType.MK_FEVER:
					break;
				case SkillType.MK_PATTERN:
					p.Add(md.value);
					break;
				case SkillType.MK_FILL:
					p.Add(md.value);
					p.Add(md.chara_piece1);
					p.Add(md.chara_piece2);
					p.Add(md.chara_piece3);
					p.Add(md.chara_piece4);
					p.Add(md.chara_piece5);
					p.Add(md.chara_piece6);
					break;
			}
			dt.Param = p.ToArray();

			dt.TypeAdd	= (SkillType)md.whiteeffect_type;
			dt.ParamAdd	= new int[]{ md.whiteeffect_value };
		}

		return dt;
	}

	/// <summary>
	/// Setups the pazzle.
	/// </summary>
	public void SetupPazzle()
	{
		// Components are looked up once per puzzle, and UseSkill uses them without null checks, so
		// this must run after the puzzle scene is loaded.
		m_time			= FindObjectOfType<PazzleTime>();
		m_root			= FindObjectOfType<PazzleBlockRoot>();
		m_lot			= FindObjectOfType<PazzleBlockLot>();
		m_score			= FindObjectOfType<PazzleScore>();
		m_tension_gauge	= FindObjectOfType<PazzleTensionGauge>();
		m_cutin			= FindObjectOfType<PazzleCutin>();

		m_slot.Clear();
		var cdt = FindObjectOfType<CharacterData>();
		CharacterTeamData team = null;
		if( cdt != null )
		{
			team = cdt.GetSelectTeam();
		}
		// For example, a Deck of 3 gives slots 0 to 2 each member's skill and slot 3 team.Making.
		// A smaller deck fills every remaining slot with team.Making.
		for(int i=0; i<SKILL_SLOT_COUNT; i++)
		{
			var dt = new PazzleSkillSlotData();
			if( team != null )
			{
				// 通常スロット
				if( i < team.Deck.Count )
				{
					// キャラスキル
					dt.Data = GetData( team.Deck[i].Skill );
				}
				else
				{
					// リーダースキル
					dt.Data = GetData( team.Making );
				}
			}
			else
			{
				// デバッグ
				dt.Data = GetData( DebugSlotArray[i] );
			}
			if( dt.Data == null )
			{
				// Unmatched ids fall back to fixed entries of the inspector arrays, so both arrays
				// must be long enough to hold those indices.
				dt.Data = i==(int)SkillSlotNum.MAKING ? Making[5] : Personal[6];
			}
			m_slot.Add(dt);
		}
	}

	/// <summary>
	/// Releases the pazzle.
	/// </summary>
	public void ReleasePazzle()
	{
		// After this, UseSkill and GetSlotData cannot work until SetupPazzle runs again.
		m_time			= null;
		m_root			= null;
		m_lot			= null;
		m_score			= null;
		m_tension_gauge	= null;
		m_cutin			= null;
		m_slot.Clear();
	}

	/// <summary>
	/// Gets the data.
	/// </summary>
	/// <returns>The data.</returns>
	/// <param name="id">Identifier.</param>
	public PazzleSkillData GetData(int id)
	{
		// List.Find returns the first match in m_list order, or null when none matches.
		return m_list.Find(dt => dt.Id == id);
	}

	/// <summary>
	/// Gets the data.
	/// </summary>
	/// <returns>The data.</returns>
	/// <param name="id">Identifier.</param>
	public PazzleSkillData GetData(string id)
	{
		return m_list.Find(dt => dt.DataId == id);
	}

	/// <summary>
	/// Gets the data.
	/// </summary>
	/// <returns>The data.</returns>
	/// <param name="type">Type.</param>
	public PazzleSkillData GetData(PazzleSkill.SkillType type)
	{
		return m_list.Find(dt => dt.Type == type);
	}

	/// <summary>
	/// Gets the slot data.
	/// </summary>
	/// <returns>The slot data.</returns>
	public PazzleSkillData GetSlotData(SkillSlotNum slot)
	{
		// Throws if SetupPazzle has not filled m_slot.
		return m_slot[ (int)slot ].Data;
	}

	/// <summary>
	/// Gets the random.
	/// </summary>
	/// <returns>The random.</returns>
	private PazzleSkillData GetPersonalRandom(string[] array)
	{
		// With ids, starts at a random position and tries each id at most once, moving on whenever
		// GetData finds nothing. For example, three ids with no data stop after three lookups, log
		// a warning and fall through to m_list[0].
		if(array != null && 0 < array.Length)
		{
			int pos = ss_u.Rand(0, array.Length-1);
			int cnt = 0;
			PazzleSkillData dt = null;
			while( dt == null )
			{
				dt = GetData( array[pos] );
				pos = ss_u.Repeat( pos+1, 0, array.Length-1 );
				cnt ++;

				// 保険
				if(cnt >= array.Length)
				{
					ss_DebugLog.W( "GetPersonalRandom() No data. array[0]=" + array[0], true );
					break;
				}
			}
			if(dt != null)
			{
				return dt;
			}
		}
		else
		{
			// Without ids, scans m_list from a random start for a type below PERSONAL_SKILL_TAIL.
			// That excludes RANDOM itself and every making skill, so the result never needs
			// another draw.
			int pos = ss_u.Rand(0, m_list.Count-1);
			for(int i=m_list.Count; i>0; i--)
			{
				if( (int)m_list[pos].Type < PERSONAL_SKILL_TAIL )
				{
					return m_list[pos];
				}
				pos = ss_u.Repeat( pos + 1, 0, m_list.Count-1 );
			}
		}
		// Fallback when no candidate is found; throws if m_list is empty.
		return m_list[0];
	}

	/// <summary>
	/// Uses the skill.
	/// </summary>
	/// <returns>The skill.</returns>
	public SkillType UseSkill( SkillSlotNum slot_num, Action func=null )
	{
		var slot = m_slot[ (int)slot_num ];
		var data = slot.Data;
		if( data != null )
		{
			var dt = data;
			// RANDOM is resolved before the cut-in, so the cut-in shows the drawn skill's name and
			// the returned type is the drawn one.
			if(dt.Type == SkillType.RANDOM)
			{
				// ランダムと言いつつパーソナルなのでややこしい
				dt = GetPersonalRandom( data.IdArray );
			}
			m_current = dt;
			m_skill_end_callback = func;

			if(slot_num == SkillSlotNum.MAKING)
			{
				// The cut-in ends by calling the parameterless UseSkill, which applies m_current,
				// so the effect happens after this method has returned.
				m_cutin.Play( PazzleCutin.CutinType.MAKING, (int)slot_num, null, UseSkill );
				ss_uo.GetSound().PlaySe( "MAKING_PLAY" );
				ss_uo.GetSound().PlayVoice( "VO_PAZ_MAKING" );
			}
			else
			{
				m_cutin.Play( PazzleCutin.CutinType.SINGLE, (int)slot_num, dt.Name, UseSkill );
				ss_uo.GetSound().PlaySe( "SKILL_PLAY" );
				ss_uo.GetSound().PlayVoice( "VO_SKILL_PLAY_" + (int)slot_num );
			}
			// Counts activations, including ones whose effect is still waiting on the cut-in.
			slot.UseCount ++;
			return dt.Type;
		}
		return SkillType.NONE;
	}

	/// <summary>
	/// Uses the skill.
	/// </summary>
	private void UseSkill()
	{
		// Bridges the cut-in callback back to the skill and callback stored by UseSkill(slot).
		UseSkill( m_current, m_skill_end_callback );
	}

	/// <summary>
	/// Uses the skill.
	/// </summary>
	private void UseSkill( PazzleSkillData data, Action func )
	{
		// Making types clear the board with the ALL auto-erase before their own effect runs.
		if((int)data.Type > PERSONAL_SKILL_TAIL)
		{
			// ドラマ持ちのパーソナルはドラマ持ち全消しから始まる
			m_root.PlayAutoErase( PazzleBlockRoot.AutoErasePattern.ALL, 0, 0 );
		}
		UseSkill( data.Type, data.Param, func );
		// The added effect runs after the main one and receives the same callback.
		UseSkillAdd( data, func );
	}

	/// <summary>
	/// Uses the skill add.
	/// </summary>
	/// <param name="data">Data.</param>
	/// <param name="func">Func.</param>
	private void UseSkillAdd( PazzleSkillData data, Action func )
	{
		// SkillTypeからタイプ分けする。

		// アイテム取得量
		if(data.TypeAdd == SkillType.MK_GET_COIN)
		{
			// The coin bonus is set on PazzleItem rather than going through the effect switch.
			var item = FindObjectOfType<PazzleItem>();
			if(item != null)
			{
				item.AddCoin = data.ParamAdd[0];
			}
		}

		// 演出入り
		switch(data.TypeAdd)
		{
			// Only these added types take effect; any other TypeAdd, including NONE, does nothing
			// here.
			case SkillType.TIME_STOP:
			case SkillType.TENSION_UP:
			case SkillType.CHANGE_BOMB:
			case SkillType.PAIR:
			case SkillType.GIRTH:
			case SkillType.MK_GET_SCORE:
				UseSkill(data.TypeAdd, data.ParamAdd, func);
				break;
		}
	}

	/// <summary>
	/// Uses the skill.
	/// </summary>
	/// <param name="type">Type.</param>
	/// <param name="param">Param.</param>
	/// <param name="func">Func.</param>
	private void UseSkill(SkillType type, int[] param, Action func)
	{
		// Missing entries read as 0; for example, MK_FEVER's empty Param leaves every value at 0.
		// num0 is Param[0], and num3 to num8 are Param[1] to Param[6].
		int num0 = param.Length > 0 ? param[0] : 0;
		int num3 = param.Length > 1 ? param[1] : 0;
		int num4 = param.Length > 2 ? param[2] : 0;
		int num5 = param.Length > 3 ? param[3] : 0;
		int num6 = param.Length > 4 ? param[4] : 0;
		int num7 = param.Length > 5 ? param[5] : 0;
		int num8 = param.Length > 6 ? param[6] : 0;

		switch(type)
		{
			case PazzleSkill.SkillType.TIME_STOP:
			case SkillType.MK_TIME_STOP:
				// 時間停止
				m_time.SetStopSec( num0, func );
				break;
			case PazzleSkill.SkillType.TENSION_UP:
			case SkillType.MK_TENSION_UP:
				// テンション大幅アップ
				m_tension_gauge.AddValue(num0, false);
				break;
			case PazzleSkill.SkillType.LOT_DOWN:
				// ルーレット動きにくく
				m_lot.SetLotInvalid( num0, num3, func );
				break;
			case PazzleSkill.SkillType.CHANGE_BOMB:
				// ドラマピース増加
				m_root.ChangeBlockBomb( num0 );
				break;
			case PazzleSkill.SkillType.PAIR:
				// ペア固定
				m_root.SetEraseMinForce( 2, num0, func );
				break;
			case PazzleSkill.SkillType.GIRTH:
				// テンション増加量増加
				m_root.SetGirthCount( num0, func );
				break;
			case PazzleSkill.SkillType.ERASE_RAND:
				// ランダム消し
				m_root.PlayAutoErase( PazzleBlockRoot.AutoErasePattern.RANDOM, num0, 0 );
				break;
			case PazzleSkill.SkillType.ERASE_SQUARE:
				// 四方消し
				m_root.PlayAutoErase( PazzleBlockRoot.AutoErasePattern.SQUARE, num0, num3 );
				break;
			case PazzleSkill.SkillType.ERASE_LINE_X:
				// 横消し
				int first_row = Mathf.Max( m_root.BlockLineY/2 - num0/2, 0 );
				m_root.PlayAutoErase( PazzleBlockRoot.AutoErasePattern.LINE_X, first_row, num0 );
				break;
			case PazzleSkill.SkillType.ERASE_LINE_Y:
				// 縦消し
				int first_col = Mathf.Max( m_root.BlockLineX/2 - num0/2, 0 );
				m_root.PlayAutoErase( PazzleBlockRoot.AutoErasePattern.LINE_Y, first_col, num0 );
				break;
			case PazzleSkill.SkillType.ERASE_CROSS:
				// 十字消し
				m_root.PlayAutoErase( PazzleBlockRoot.AutoErasePattern.CROSS, num0, num3 );
				break;
			case PazzleSkill.SkillType.ERASE_UPPER:
				// 上一段消し
				m_root.PlayAutoErase( PazzleBlockRoot.AutoErasePattern.LINE_X, 0, num0 );
				break;
			case PazzleSkill.SkillType.ERASE_LOWER:
				// 下一段消し
				m_root.PlayAutoErase( PazzleBlockRoot.AutoErasePattern.LINE_X, m_root.BlockLineY - num0, num0 );
				break;
			case PazzleSkill.SkillType.LOT_DESIGN:
				// パネル図柄指定
				m_lot.SetupSubList( new int[]{num3, num4, num5, num6, num7, num8}, num0, func );
				break;
			case PazzleSkill.SkillType.MK_PRESENT:
				m_root.ChangeBlockPresent(num0);
				break;
			case PazzleSkill.SkillType.MK_GET_COIN:
				m_root.ChangeBlockItem(PazzleItem.ItemType.COIN, num0);
				break;
			case PazzleSkill.SkillType.MK_GET_SCORE:
				m_score.AddScore(num0);
				break;
			case PazzleSkill.SkillType.MK_FEVER:
				m_root.StartFever(false);
				break;
			case PazzleSkill.SkillType.MK_PATTERN:
				m_lot.ActiveBlockPattern( num0 );
				break;
			case PazzleSkill.SkillType.MK_FILL:
				// num0 is the first entry of MK_FILL's Param, followed by the six pieces.
				m_root.ChangeBlockChara(new int[]{ num3, num4, num5, num6, num7, num8 }, num0);
				break;
		}
	}
}
