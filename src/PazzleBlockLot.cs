/*
 * Picks block types by weighted random draw from a main list built per mission. A timed
 * replacement list takes over while its timer runs, and a layout pattern read from CSV overrides
 * both while active. FixedUpdate runs only while PazzleTime reports progress; it counts down the
 * per-entry exclusion timers and the replacement timer, firing each end callback once. Setup must
 * run before drawing, since it fills the main list, computes the weight total and loads the
 * patterns. Every change to exclusions rebuilds the total through UpdateLotTotal, which
 * LotBlockList uses as the range of its draw.
 */
using UnityEngine;
using System;
using System.Collections.Generic;


/// <summary>
/// パズルブロック抽選
/// </summary>
public class PazzleBlockLot : MonoBehaviour {

	/// <summary>
	/// Sum of Lot over main entries whose InvalidSec is 0, used as the upper bound of the weighted
	/// draw.
	/// </summary>
	int					m_lot_total;
	int					m_lot_total_sub;
	List<PazzleBlockLotData>	m_list			= new List<PazzleBlockLotData>();
	List<PazzleBlockLotData>	m_list_sub		= new List<PazzleBlockLotData>();
	List<PazzleBlockPatternData>m_list_pat		= new List<PazzleBlockPatternData>();
	/// <summary>
	/// True when any entry was excluded at the last total update; otherwise UpdateLotInvalid skips
	/// its per-step countdown.
	/// </summary>
	bool				m_invalid_check = false;
	/// <summary>
	/// Seconds left on the replacement list; while above zero, LotBlock draws from m_list_sub.
	/// </summary>
	float				m_sub_time		= 0f;
	Action				m_callback_sub	= null;
	PazzleBlockPatternData	m_pattern	= null;
	/// <summary>
	/// Offset added to the values of a non-fixed pattern, so one layout can map onto different
	/// types on each activation.
	/// </summary>
	int					m_pattern_type = 0;
	PazzleTime			m_time;
	int					m_cheat_index = 0;


	/// <summary>
	/// Awake this instance.
	/// </summary>
	void Awake()
	{
		// Looked up once here and used on every fixed step, so a PazzleTime must exist in the
		// scene.
		m_time = FindObjectOfType<PazzleTime>();
	}


	/// <summary>
	/// Start this instance.
	/// </summary>
	void Start()
	{
	}


	/// <summary>
	/// Update this instance.
	/// </summary>
	void Update()
	{
	}


	/// <summary>
	/// Fixeds the update.
	/// </summary>
	void FixedUpdate()
	{
		// 進行停止中は処理しない
		if( m_time.IsBusy(false, true) == false ){
			return;
		}

		// 抽選時間の計算
		UpdateLotInvalid();

		// 置き換えリストの更新
		UpdateSubList();
	}


	/// <summary>
	/// Lates the update.
	/// </summary>
	void LateUpdate()
	{
	}
	
	
	/// <summary>
	/// 抽選データ取得
	/// </summary>
	public PazzleBlockLotData GetLotData(int index)
	{
		// An index at or past the end yields null instead of an exception.
		if( index < m_list.Count )
		{
			return m_list[index];
		}

		return null;
	}


	/// <summary>
	/// 抽選データのリストを取得
	/// </summary>
	public List<PazzleBlockLotData> List
	{
		get
		{
			return m_list;
		}
	}


	/// <summary>
	/// 抽選データの数を取得
	/// </summary>
	public int GetLotCount()
	{
		return m_list.Count;
	}


	/// <summary>
	/// 置換用の抽選データのリストを取得
	/// </summary>
	public List<PazzleBlockLotData> ListSub
	{
		get
		{
			return m_list_sub;
		}
	}


	/// <summary>
	/// 置換用の抽選データの数を取得
	/// </summary>
	public int GetLotSubCount()
	{
		return m_list_sub.Count;
	}


	/// <summary>
	/// リストをセットアップ
	/// </summary>
	public void Setup(PazzleMissionData mission)
	{
		m_list.Clear();

		// Each mission type gets weight 10; without a type array, types 0, 1 and 2 are used, each
		// with a one-in-three chance.
		if( mission.CharaTypeArray != null && mission.CharaTypeArray.Length > 0 )
		{
			for( int i = 0; i < mission.CharaTypeArray.Length; i++ )
			{
				PazzleBlockLotData data = new PazzleBlockLotData( mission.CharaTypeArray[i], 10 );
				m_list.Add( data );
			}
		}
		else
		{
			for( int i = 0; i < 3; i++ )
			{
				PazzleBlockLotData data = new PazzleBlockLotData(i, 10);
				m_list.Add(data);
			}
		}

		UpdateLotTotal();

		// Patterns are reloaded from CSV on each Setup, but an already active m_pattern is not
		// cleared here.
		SetupBlockPattern();
	}


	/// <summary>
	/// 抽選総数の更新
	/// </summary>
	void UpdateLotTotal()
	{
		m_lot_total = 0;
		m_invalid_check = false;

		for( int i = 0; i < m_list.Count; i++ )
		{
			PazzleBlockLotData data = m_list[i];
			// Only entries with no exclusion count toward the total, and any excluded entry
			// switches on the countdown.
			if( data.InvalidSec == 0f ){
				m_lot_total += data.Lot;
			}else{
				m_invalid_check = true;
			}
		}

		// 総数が0になったら値が入っている物を有効にする
		if( m_lot_total == 0 ){
			for( int i = 0; i < m_list.Count; i++ )
			{
				PazzleBlockLotData data = m_list[i];
				// 値がセットされていたら封印を強制解除
				if( data.Lot > 0 ){
					data.InvalidSec = 0f;
					m_lot_total += data.Lot;
					break;
				}
			}
		}
	}


	/// <summary>
	/// 置換用のリストをセットアップ
	/// </summary>
	public void SetupSubList(int[] chara_array, float sec, Action func=null)
	{
		// A pending callback from a different caller fires at once, before it is replaced.
		if( m_callback_sub != null && m_callback_sub != func ){
			m_callback_sub();
		}
		m_list_sub.Clear();
		m_lot_total_sub = 0;

		for( int i = 0; i < chara_array.Length; i++ )
		{
			int chara = chara_array[i];
			// Zero and negative types are skipped; each kept type weighs 10, so three kept types
			// give a total of 30.
			if( chara > 0 )
			{
				PazzleBlockLotData data = new PazzleBlockLotData(chara, 10);
				m_list_sub.Add(data);
				m_lot_total_sub += data.Lot;
			}
		}

		// With no positive types the previous timer ends now and its callback fires.
		if(m_list_sub.Count > 0 )
		{
			m_sub_time = sec;
			m_callback_sub = func;
		}
		else
		{
			// A different callback already fired above, so this branch handles only a matching
			// one.
			if( m_callback_sub != null && m_callback_sub == func ){
				m_callback_sub();
			}
			m_sub_time = 0f;
			m_callback_sub = null;
		}
	}


	/// <summary>
	/// 置換用のリストを更新
	/// </summary>
	public void UpdateSubList()
	{
		if( m_sub_time > 0f )
		{
			// Counts down in fixed steps: 2 seconds at a 0.02 step expires after 100 steps, after
			// which the callback fires once and is cleared.
			m_sub_time -= Time.fixedDeltaTime;
			if( m_sub_time <= 0f )
			{
				if( m_callback_sub != null ){
					m_callback_sub();
					m_callback_sub = null;
				}
				m_sub_time = 0f;
			}
		}
	}


	/// <summary>
	/// 置換用のリストチェック
	/// </summary>
	public bool IsBusySub()
	{
		return m_sub_time > 0f;
	}


	/// <summary>
	/// ブロックを抽選
	/// </summary>
	public PazzleBlockLotData LotBlock(int px=0, int py=0)
	{
		if( m_pattern != null ){
			// Pattern values are stored row by row, LINE_X per row; an index beyond the array
			// falls through to the random draw.
			int index = PazzleBlockPatternData.LINE_X*py + px;
			if( index < m_pattern.Array.Length )
			{
				int type = m_pattern.Array[ index ];
				if( m_pattern.Fix == false ){
					type += m_pattern_type;
				}

				return m_list[ ss_u.Repeat(type, 0, m_list.Count-1) ];
			}
		}
		
		// The replacement list takes priority only while its timer is running.
		if( IsBusySub() ){
			return LotBlockList( m_list_sub, m_lot_total_sub );
		}

		return LotBlockList( m_list, m_lot_total );
	}


	/// <summary>
	/// ブロックを抽選し作成して返す
	/// </summary>
	PazzleBlockLotData LotBlockList(List<PazzleBlockLotData> list, int total)
	{
		if( total > 0 )
		{
			// For weights 10, 10, 10 and val 14, the walk passes cur 10 and stops at cur 20,
			// returning the second entry.
			int val = ss_u.Rand(0, total-1);
			int cur = 0;

			for( int i = 0; i < list.Count; i++ )
			{
				PazzleBlockLotData data = list[i];
				// Excluded entries are skipped, matching their absence from the total built by
				// UpdateLotTotal.
				if( data.InvalidSec > 0f ){
					continue;
				}

				cur += data.Lot;
				if( val < cur )
				{
					return data;
				}
			}
			// Reached only when the weights walked never exceed val; the mismatch is logged and
			// the fallback is returned.
			ss_DebugLog.W("Lot block total " + total + " : " + val, true);
		}
		
		// When the total is zero, the caller gets a new entry of type 0 and weight 0 instead of
		// null.
		return new PazzleBlockLotData(0, 0);
	}


	/// <summary>
	/// 指定した数だけ抽選を一時的に除外する
	/// </summary>
	public void SetLotInvalid(int count, float sec, Action func=null)
	{
		// 一旦全て指定時間を0にする(封印コールバックが入ってたら呼んでる)
		for( int i = 0; i < m_list.Count; i++ )
		{
			PazzleBlockLotData data = m_list[i];
			data.InvalidSec = 0f;
			// A callback equal to func is neither called nor cleared here.
			if( data.InvalidEndCallback != null && data.InvalidEndCallback != func ){
				data.InvalidEndCallback();
				data.InvalidEndCallback = null;
			}
		}

		// 指定数だけランダムに設定
		int last = m_list.Count - 1;
		// 指定数 (除外が一つなら1)
		while( count > 0 )
		{
			// 選択可能なブロックが見つかるまで回す
			int index = ss_u.Rand(0, last);
			// The scan tries up to one position per entry, starting from a random index, and takes
			// the first entry that has weight and is not already excluded.
			bool find = false;
			for( int i = 0; i < m_list.Count; i++ )
			{
				PazzleBlockLotData data = m_list[ index ];
				if( data.Lot > 0 && data.InvalidSec <= 0f ){
					data.InvalidSec = sec;
					data.InvalidEndCallback = func;
					find = true;
					break;
				}else{
					index = ss_u.Repeat( index + 1, 0, last );
				}
			}
			// 見つからなかったら終了
			if( find == false ){
				// Once no weighted, unexcluded entry remains, the rest of count is dropped.
				break;
			}
			count--;
		}

		// ブロック抽選総数の更新
		UpdateLotTotal();
	}


	/// <summary>
	/// 除外用のリストの状態を更新
	/// </summary>
	void UpdateLotInvalid()
	{
		if( m_invalid_check )
		{
			bool updata = false;
			for( int i = 0; i < m_list.Count; i++ )
			{
				PazzleBlockLotData data = m_list[i];
				if( data.InvalidSec > 0f )
				{
					data.InvalidSec -= Time.fixedDeltaTime;
					if( data.InvalidSec <= 0f )
					{
						data.InvalidSec = 0f;
						// 封印終了通知
						if( data.InvalidEndCallback != null ){
							data.InvalidEndCallback();
							data.InvalidEndCallback = null;
						}
						updata = true;
					}
				}
			}
			
			// The total is rebuilt only when an exclusion ended during this step.
			if( updata ){
				// ブロック抽選総数の更新
				UpdateLotTotal();
			}
		}
	}
	
	/// <summary>
	/// CSVをセットアップ
	/// </summary>
	bool	ReadCsv(ss_ParserCsv csv, string name)
	{
		// Names are resolved under the Csv folder.
		return csv.ReadCsv( "Csv/" + name );
	}


	/// <summary>
	/// ブロック配置パターンCSVをセットアップ
	/// </summary>
	void	SetupBlockPattern()
	{
		m_list_pat.Clear();

		ss_ParserCsv csv = new ss_ParserCsv();
		
		if( ReadCsv(csv, "BlockPattern") )
		{
			List<int> list = new List<int>();
			for( int y = 0; y < csv.GetSizeY(); y++ )
			{
				// A row starting with "ID" opens a pattern: column 1 holds its id, column 4 its
				// fixed flag, and the next LINE_Y rows hold its layout, LINE_X cells each.
				if( csv.GetString(0, y).CompareTo("ID") == 0 )
				{
					PazzleBlockPatternData set = new PazzleBlockPatternData();

					set.Id  = csv.GetInt(1, y);
					set.Fix = csv.GetInt(4, y) == 1;

					list.Clear();
					for( int ly = 0; ly < PazzleBlockPatternData.LINE_Y; ly++ )
					{
						// Advancing y here consumes the layout rows, so the outer loop resumes
						// after them instead of scanning them for another ID.
						y++;
						for( int lx = 0; lx < PazzleBlockPatternData.LINE_X; lx++ ){
							list.Add(csv.GetInt(lx, y));
						}
					}
					set.Array = list.ToArray();

					m_list_pat.Add( set );
				}
			}
		}
	}


	/// <summary>
	/// 指定ブロックパターンを有効にする
	/// </summary>
	public void ActiveBlockPattern(int id)
	{
		// An unknown id leaves the current pattern and offset unchanged.
		PazzleBlockPatternData pattern = m_list_pat.Find( dt=>dt.Id==id );
		if( pattern != null )
		{
			m_pattern = pattern;
			if( pattern.Fix == false ){
				// A non-fixed pattern gets a new random offset each time it is activated.
				m_pattern_type = ss_u.Rand(0, m_list.Count-1);
			}
		}
	}


	/// <summary>
	/// 設定したブロックパターンを無効にする
	/// </summary>
	public void DisableBlockPattern()
	{
		m_pattern = null;
	}


	/// <summary>
	/// チート用の周期的なブロック生成
	/// </summary>
	public PazzleBlockLotData LotBlockCheat()
	{
		int[] CHEAT = new int[] {
			 0, 4, 2, 0, 0
			,2, 1, 2, 1, 4
			,5, 4, 3, 1, 5
			,2, 0, 2, 2, 1
			,5, 4, 3, 4, 2
			,3, 4, 3, 2, 4
		};

		// Each call consumes the next entry in order.
		if( m_cheat_index < CHEAT.Length ){
			int index = m_cheat_index;
			m_cheat_index++;
			return m_list[ ss_u.Repeat(CHEAT[ index ], 0, m_list.Count-1) ];
		}

		// After the sequence runs out, draws use LotBlock at 0,0, which still follows an active
		// pattern.
		return LotBlock(0, 0);
	}
}
