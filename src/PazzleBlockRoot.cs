using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The puzzle board: builds the grid of PazzleBlock tiles from ObjectBlock, takes traced chains,
/// erases them, refills, and runs bombs, presents, items, skills' board effects and fever.
/// Tiles sit BlockSize apart around x = 0, row py resting at GravityTopY - BlockSize * py.
/// </summary>
public class PazzleBlockRoot : MonoBehaviour
{
	public enum EraseRule { }
	public enum AutoErasePattern { ALL, RANDOM, SQUARE, LINE_X, LINE_Y, CROSS }

	public GameObject ObjectBlock;
	public int BlockSize = 88;
	public int BoardWidth = 616;
	public float AutoEraseSec = 0.5f;
	public float HintSec = 5.0f;
	public int GirthRate = 2;
	public int FriendEraseCount = 20;

	List<PazzleBlock> m_list = new List<PazzleBlock>();
	int m_line_x;
	int m_line_y;
	int m_erase_min;
	int m_erase_bomb;
	float m_fever_start_sec;
	int m_fever_count;

	int m_block_size;
	int m_top_y;
	bool m_play;
	List<PazzleBlock> m_trace = new List<PazzleBlock>();
	List<PazzleBlock> m_auto = new List<PazzleBlock>();
	float m_auto_sec;
	bool m_fever;
	float m_fever_sec;
	int m_force_min;
	float m_force_sec;
	System.Action m_force_func;
	int m_girth_count;
	System.Action m_girth_func;
	float m_hint_sec;
	int m_friend_erase;
	int m_friend_num;

	ss_SystemPad m_pad;
	ss_SystemSound m_sound;
	PazzleTime m_time;
	PazzleBlockLot m_lot;
	PazzleScore m_score;
	PazzleTensionGauge m_tension;
	PazzleCharaDeck m_deck;
	PazzlePanelFront m_front;
	PazzlePanelInfo m_info;
	PazzleEffect m_effect;
	PazzleItem m_item;
	PazzleStage m_stage;
	PazzleCutin m_cutin;
	PazzleTelop m_telop;
	PazzleFeverGauge m_fever_gauge;
	PazzleFeverCombo m_fever_combo;

	public List<PazzleBlock> List { get { return m_list; } }
	public int BlockLineX { get { return m_line_x; } }
	public int BlockLineY { get { return m_line_y; } }
	public int BlockEraseMin { get { return m_erase_min; } }
	public int BlockEraseBomb { get { return m_erase_bomb; } }
	public float FeverStartSec { get { return m_fever_start_sec; } }
	public int FeverCount { get { return m_fever_count; } }

	//============================================================
	/// <summary>
	/// 起動
	/// </summary>
	//============================================================
	void Awake()
	{
		m_pad = ss_uo.GetPad();
		m_sound = ss_uo.GetSound();
		m_time = FindObjectOfType<PazzleTime>();
		m_lot = FindObjectOfType<PazzleBlockLot>();
		m_score = FindObjectOfType<PazzleScore>();
		m_tension = FindObjectOfType<PazzleTensionGauge>();
		m_deck = FindObjectOfType<PazzleCharaDeck>();
		m_front = FindObjectOfType<PazzlePanelFront>();
		m_info = FindObjectOfType<PazzlePanelInfo>();
		m_effect = FindObjectOfType<PazzleEffect>();
		m_item = FindObjectOfType<PazzleItem>();
		m_stage = FindObjectOfType<PazzleStage>();
		m_cutin = FindObjectOfType<PazzleCutin>();
		m_telop = FindObjectOfType<PazzleTelop>();
		m_fever_gauge = FindObjectOfType<PazzleFeverGauge>();
		m_fever_combo = FindObjectOfType<PazzleFeverCombo>();
	}

	//============================================================
	/// <summary>
	/// 固定更新: the timed effects run while play goes on; the auto erase fires after its delay.
	/// </summary>
	//============================================================
	void FixedUpdate()
	{
		if( m_auto.Count > 0 && !ss_u.GetPause() )
		{
			m_auto_sec -= Time.fixedDeltaTime;
			if( m_auto_sec <= 0f )
			{
				EraseAuto();
			}
		}

		if( !m_time.IsBusy( false, true ) )
		{
			return;
		}

		if( m_force_sec > 0f )
		{
			m_force_sec -= Time.fixedDeltaTime;
			if( m_force_sec <= 0f )
			{
				m_force_sec = 0f;
				Call( ref m_force_func );
			}
		}

		if( m_fever )
		{
			m_fever_sec -= Time.fixedDeltaTime;
			if( m_fever_gauge != null )
			{
				m_fever_gauge.SetTimeLabel( Mathf.CeilToInt( Mathf.Max( m_fever_sec, 0f ) ) );
			}
			if( m_fever_sec <= 0f )
			{
				EndFever();
			}
		}

		UpdateHint();
	}

	//============================================================
	/// <summary>
	/// 後更新: the finger leaving the screen ends the trace.
	/// </summary>
	//============================================================
	void LateUpdate()
	{
		if( ss_u.GetPause() )
		{
			return;
		}
		if( m_trace.Count > 0 && !m_pad.CheckPress( ss_PadButtonEx.Touch ) )
		{
			FinishTrace();
		}
	}

	//------------------------------------------------------------
	// 盤面
	//------------------------------------------------------------
	public void Init( EraseRule rule, int line_x, int line_y, int erase_min )
	{
		m_erase_min = erase_min;
		ObjectBlock.SetActive( false );
		InitBlock( line_x, line_y );
	}

	/// <summary>
	/// Rebuilds the board with new tiles falling in; 0 keeps the current size.
	/// </summary>
	public void InitBlock( int line_x, int line_y )
	{
		if( line_x > 0 && line_y > 0 )
		{
			m_line_x = line_x;
			m_line_y = line_y;
		}
		foreach( PazzleBlock old in m_list )
		{
			Destroy( old.gameObject );
		}
		m_list.Clear();
		m_trace.Clear();
		m_auto.Clear();

		m_block_size = Mathf.Min( BlockSize, BoardWidth / m_line_x );
		m_top_y = ObjectBlock.GetComponent<PazzleBlock>().GravityTopY;
		for( int py = 0; py < m_line_y; py++ )
		{
			for( int px = 0; px < m_line_x; px++ )
			{
				PazzleBlockLotData lot = m_lot.LotBlock( px, py );
				PazzleBlock block = PazzleBlock.CreateBlock( ObjectBlock, px, py, lot.Type, lot.CharaType, m_block_size );
				block.transform.SetParent( transform, false );
				block.SetSpriteSize( (float)m_block_size / BlockSize, m_block_size );
				block.SetCallbackTrace( TraceBlock );
				block.SetCallbackCancel( CancelBlock );
				block.SetFuncBlockCheck( CheckBlock );
				block.SetFuncBombRelease( ReleaseBomb );
				block.SetFuncMdRelease( ReleaseMd );
				block.SetCheckTouch( m_play );
				block.transform.localPosition = new Vector3( GetPosX( px ), GetPosY( py ) + m_block_size * m_line_y, 0f );
				block.SetActiveGravity( true );
				m_list.Add( block );
			}
		}
		m_lot.DisableBlockPattern();
	}

	public void ChangeEraseMin( int num )
	{
		m_erase_min = num;
	}

	public void ChangeEraseBomb( int num )
	{
		m_erase_bomb = num;
	}

	public void SetFeverStartSec( float sec )
	{
		m_fever_start_sec = sec;
	}

	public void StartGame()
	{
		SetPlay( true );
		LogBoard();
	}

	public void FinishGame()
	{
		CancelTraceAll();
		SetPlay( false );
		SetHint( null );
	}

	void SetPlay( bool play )
	{
		m_play = play;
		m_hint_sec = 0f;
		foreach( PazzleBlock block in m_list )
		{
			block.SetCheckTouch( play );
		}
	}

	public bool IsBlockFall()
	{
		return m_list.Exists( b => b.GetComponent<PazzleBlockGravity>().Active );
	}

	public bool IsFever()
	{
		return m_fever;
	}

	public bool IsAutoErasePlay()
	{
		return m_auto.Count > 0;
	}

	float GetPosX( int px )
	{
		return ( px - ( m_line_x - 1 ) * 0.5f ) * m_block_size;
	}

	float GetPosY( int py )
	{
		return m_top_y - m_block_size * py;
	}

	PazzleBlock GetBlock( int px, int py )
	{
		return m_list.Find( b => b.Px == px && b.Py == py );
	}

	static bool IsNext( PazzleBlock a, PazzleBlock b )
	{
		return Mathf.Abs( a.Px - b.Px ) <= 1 && Mathf.Abs( a.Py - b.Py ) <= 1;
	}

	static bool IsSame( PazzleBlock a, PazzleBlock b )
	{
		return a.Type < PazzleBlock.BlockType.BOMB && a.Type == b.Type && a.CharaType == b.CharaType;
	}

	int GetEraseMin()
	{
		return ( m_force_sec > 0f ) ? m_force_min : m_erase_min;
	}

	static void Call( ref System.Action func )
	{
		System.Action f = func;
		func = null;
		if( f != null )
		{
			f();
		}
	}

	//------------------------------------------------------------
	// なぞり
	//------------------------------------------------------------
	/// <summary>
	/// Which touch counts: a traced tile (to step back), a bomb or MD tile with no chain, the first
	/// tile, or a tile of the chain's character next to its last tile.
	/// </summary>
	bool CheckBlock( PazzleBlock block )
	{
		if( !m_play || IsAutoErasePlay() )
		{
			return false;
		}
		if( block.Trace )
		{
			return true;
		}
		if( m_trace.Count == 0 )
		{
			return true;
		}
		PazzleBlock last = m_trace[m_trace.Count - 1];
		return IsSame( last, block ) && IsNext( last, block );
	}

	/// <summary>
	/// A tile joins the chain: the first one lights up the backs of its kind.
	/// </summary>
	void TraceBlock( PazzleBlock block )
	{
		if( m_trace.Count == 0 )
		{
			SetHint( null );
			foreach( PazzleBlock b in m_list )
			{
				b.SetBackHightlight( IsSame( block, b ) );
			}
		}
		block.ActiveTraceLine( ( m_trace.Count > 0 ) ? m_trace[m_trace.Count - 1] : null );
		block.PlayAnimTrace();
		m_trace.Add( block );
	}

	/// <summary>
	/// Going back onto a traced tile drops the tiles traced after it.
	/// </summary>
	void CancelBlock( PazzleBlock block )
	{
		int index = m_trace.IndexOf( block );
		for( int i = m_trace.Count - 1; i > index && index >= 0; i-- )
		{
			m_trace[i].CancelTrace();
			m_trace.RemoveAt( i );
		}
	}

	void CancelTraceAll()
	{
		foreach( PazzleBlock block in m_trace )
		{
			block.CancelTrace();
		}
		m_trace.Clear();
		foreach( PazzleBlock block in m_list )
		{
			block.SetBackHightlight( false );
		}
	}

	/// <summary>
	/// A chain of the erase minimum or more is erased; a shorter one costs the failed score.
	/// </summary>
	void FinishTrace()
	{
		List<PazzleBlock> chain = new List<PazzleBlock>( m_trace );
		if( chain.Count >= GetEraseMin() )
		{
			m_trace.Clear();
			foreach( PazzleBlock block in m_list )
			{
				block.SetBackHightlight( false );
			}
			EraseChain( chain );
		}
		else
		{
			CancelTraceAll();
			m_front.PlayScoreAdd( string.Empty, m_score.AddScoreFail() );
			ss_DebugLog.I( "Pazzle chain " + chain.Count + " too short", true );
		}
	}

	//------------------------------------------------------------
	// 消去
	//------------------------------------------------------------
	/// <summary>
	/// Scores the chain, takes the presents next to it, and erases it. A chain of BlockEraseBomb or
	/// more leaves a bomb where it ended, its level being the tiles past that count.
	/// </summary>
	void EraseChain( List<PazzleBlock> chain )
	{
		PazzleBlock head = chain[0];
		int count = chain.Count;
		List<PazzleBlock> erase = new List<PazzleBlock>( chain );
		PazzleBlock bomb = null;
		if( m_erase_bomb > 0 && count >= m_erase_bomb )
		{
			bomb = chain[count - 1];
			erase.Remove( bomb );
		}
		foreach( PazzleBlock block in m_list )
		{
			if( block.Type == PazzleBlock.BlockType.PRESENT && chain.Exists( c => IsNext( c, block ) ) )
			{
				erase.Add( block );
			}
		}

		int score = m_score.AddScore( count, head.Type, head.CharaType );
		m_score.AddMoney( count, head.Type );
		AddTension( count );
		m_deck.AddBlockPoint( count, head.Type, m_fever );
		if( m_stage != null )
		{
			m_stage.PlayLiveScreen( head.Type );
		}
		if( m_fever )
		{
			m_fever_combo.EntryBlock( head );
			if( m_fever_gauge != null )
			{
				m_fever_gauge.AddValue( score );
			}
		}
		ss_DebugLog.I( "Pazzle erase " + count + " x " + head.Type + " : +" + score + " combo " + m_tension.Combo, true );

		if( bomb != null )
		{
			bomb.ChangeBlock( PazzleBlock.BlockType.BOMB, count - m_erase_bomb );
		}
		TakeFriendPresent( erase );
		EraseBlocks( erase, score );
		CountFriend( count );
	}

	/// <summary>
	/// A tapped bomb erases the tiles around it, scored by how many went, with the excellent cut-in.
	/// </summary>
	bool ReleaseBomb( PazzleBlock block )
	{
		if( !m_play || IsAutoErasePlay() || m_trace.Count > 0 )
		{
			return false;
		}
		List<PazzleBlock> erase = m_list.FindAll( b => IsNext( block, b ) );
		int score = m_score.AddScore( erase.Count, PazzleBlock.BlockType.BOMB );
		m_score.AddMoney( erase.Count, PazzleBlock.BlockType.BOMB );
		AddTension( erase.Count );
		if( m_stage != null )
		{
			m_stage.PlayLiveScreen( PazzleBlock.BlockType.BOMB );
		}
		m_cutin.Play( PazzleCutin.CutinType.EXCELLENT );
		ss_DebugLog.I( "Pazzle bomb " + erase.Count + " : +" + score, true );
		EraseBlocks( erase, score );
		return true;
	}

	/// <summary>
	/// A tapped making tile plays the making drama and goes.
	/// </summary>
	bool ReleaseMd( PazzleBlock block )
	{
		if( !m_play || IsAutoErasePlay() || m_trace.Count > 0 )
		{
			return false;
		}
		m_deck.PushMaking();
		EraseBlocks( new List<PazzleBlock>() { block }, 0 );
		return true;
	}

	/// <summary>
	/// An erasure's tension, GirthRate times while the girth lasts, then its combo shown.
	/// </summary>
	void AddTension( int count )
	{
		int value = count;
		if( m_girth_count > 0 )
		{
			value *= GirthRate;
			if( --m_girth_count == 0 )
			{
				Call( ref m_girth_func );
			}
		}
		m_tension.AddValue( value, true );
		m_front.PlayCombo();
	}

	/// <summary>
	/// Bursts the tiles, hands presents to PazzleItem, and refills: in each column the tiles left
	/// fall to the bottom and the erased ones, drawn anew, fall in from above the board.
	/// </summary>
	void EraseBlocks( List<PazzleBlock> erase, int score )
	{
		m_front.PlayScoreAdd( string.Empty, score );
		m_sound.PlaySe( "PAZ_ERASE" );
		foreach( PazzleBlock block in erase )
		{
			m_effect.Play( PazzleEffect.EffectType.BURST, block.transform.localPosition, block.GetColor() );
			if( block.Type == PazzleBlock.BlockType.PRESENT )
			{
				m_item.GetPresentBlock( block );
			}
		}

		for( int px = 0; px < m_line_x; px++ )
		{
			List<PazzleBlock> column = m_list.FindAll( b => b.Px == px );
			column.Sort( ( a, b ) => b.Py - a.Py );
			int py = m_line_y - 1;
			foreach( PazzleBlock block in column )
			{
				if( !erase.Contains( block ) && block.ChangePosNum( px, py-- ) )
				{
					block.SetActiveGravity( true );
				}
			}
			int top = py + 1;
			foreach( PazzleBlock block in column )
			{
				if( erase.Contains( block ) )
				{
					block.ChangePosNum( px, py );
					block.transform.localPosition = new Vector3( GetPosX( px ), GetPosY( py ) + m_block_size * top, 0f );
					py--;
					block.SetHintActive( false );
					block.SetLotReserve( true );
					block.LotReserve();
					block.SetActiveGravity( true );
				}
			}
		}
		m_lot.DisableBlockPattern();
		m_hint_sec = 0f;
		LogBoard();
	}

	/// <summary>
	/// The board row by row: a character tile by its character (0-9, then a-z), B bomb, P present,
	/// M making.
	/// </summary>
	void LogBoard()
	{
		System.Text.StringBuilder sb = new System.Text.StringBuilder( "Pazzle board" );
		for( int py = 0; py < m_line_y; py++ )
		{
			sb.Append( py == 0 ? " " : "/" );
			for( int px = 0; px < m_line_x; px++ )
			{
				PazzleBlock block = GetBlock( px, py );
				sb.Append( block.Type < PazzleBlock.BlockType.BOMB ? "0123456789abcdefghijklmnopqrstuvwxyz"[block.CharaType % 36] : block.Type.ToString()[0] );
			}
		}
		ss_DebugLog.I( sb.ToString(), true );
	}

	//------------------------------------------------------------
	// 自動消去 (skills)
	//------------------------------------------------------------
	/// <summary>
	/// Marks the tiles of a pattern and erases them after AutoEraseSec. LINE_X / LINE_Y take the
	/// first row / column and the count, SQUARE and CROSS the width and height around the centre,
	/// RANDOM the count.
	/// </summary>
	public void PlayAutoErase( AutoErasePattern pattern, int param0, int param1 )
	{
		CancelTraceAll();
		int cx0 = ( m_line_x - param0 ) / 2;
		int cy0 = ( m_line_y - param1 ) / 2;
		List<PazzleBlock> list = new List<PazzleBlock>();
		switch( pattern )
		{
			case AutoErasePattern.ALL:
				list.AddRange( m_list );
				m_effect.Play( PazzleEffect.EffectType.BURST_ALL );
				break;
			case AutoErasePattern.RANDOM:
				list = PickBlocks( param0 );
				break;
			case AutoErasePattern.SQUARE:
				list = m_list.FindAll( b => b.Px >= cx0 && b.Px < cx0 + param0 && b.Py >= cy0 && b.Py < cy0 + param1 );
				break;
			case AutoErasePattern.LINE_X:
				list = m_list.FindAll( b => b.Py >= param0 && b.Py < param0 + param1 );
				break;
			case AutoErasePattern.LINE_Y:
				list = m_list.FindAll( b => b.Px >= param0 && b.Px < param0 + param1 );
				break;
			case AutoErasePattern.CROSS:
				list = m_list.FindAll( b => ( b.Px >= cx0 && b.Px < cx0 + param0 ) || ( b.Py >= cy0 && b.Py < cy0 + param1 ) );
				break;
		}
		foreach( PazzleBlock block in list )
		{
			if( !m_auto.Contains( block ) )
			{
				m_auto.Add( block );
				block.ActiveSpriteSelect();
				block.PlayAnimTrace();
			}
		}
		m_auto_sec = AutoEraseSec;
	}

	/// <summary>
	/// Scores each character's tiles of the auto erase as one chain.
	/// </summary>
	void EraseAuto()
	{
		List<PazzleBlock> erase = new List<PazzleBlock>( m_auto );
		m_auto.Clear();
		int score = 0;
		int count = 0;
		List<PazzleBlock> rest = erase.FindAll( b => b.Type < PazzleBlock.BlockType.BOMB );
		while( rest.Count > 0 )
		{
			PazzleBlock head = rest[0];
			int num = rest.RemoveAll( b => IsSame( head, b ) );
			score += m_score.AddScore( num, head.Type, head.CharaType );
			m_score.AddMoney( num, head.Type );
			m_deck.AddBlockPoint( num, head.Type, m_fever );
			count += num;
		}
		m_tension.AddValue( count, false );
		ss_DebugLog.I( "Pazzle auto erase " + erase.Count + " : +" + score, true );
		EraseBlocks( erase, score );
	}

	/// <summary>
	/// Up to num character tiles at random, none traced.
	/// </summary>
	List<PazzleBlock> PickBlocks( int num )
	{
		List<PazzleBlock> rest = m_list.FindAll( b => b.Type < PazzleBlock.BlockType.BOMB && !b.Trace );
		List<PazzleBlock> list = new List<PazzleBlock>();
		while( list.Count < num && rest.Count > 0 )
		{
			int i = ss_u.Rand( 0, rest.Count - 1 );
			list.Add( rest[i] );
			rest.RemoveAt( i );
		}
		return list;
	}

	/// <summary>
	/// A tile waiting for the auto erase takes the change when it is drawn anew.
	/// </summary>
	void ChangeBlock( PazzleBlock block, PazzleBlock.BlockType type, int param )
	{
		if( m_auto.Contains( block ) )
		{
			block.SetNextReserve( type, param );
		}
		else
		{
			block.ChangeBlock( type, param );
		}
	}

	public void ChangeBlockBomb( int num )
	{
		foreach( PazzleBlock block in PickBlocks( num ) )
		{
			ChangeBlock( block, PazzleBlock.BlockType.BOMB, 0 );
		}
	}

	public void ChangeBlockPresent( int num )
	{
		for( int i = 0; i < num; i++ )
		{
			SetPresent( PickBlocks( 1 ), m_telop.TakeSkillPresent() );
		}
	}

	public void ChangeBlockItem( PazzleItem.ItemType type, int num )
	{
		for( int i = 0; i < num; i++ )
		{
			SetPresent( PickBlocks( 1 ), new PazzleTelopBox( type ) );
		}
	}

	void SetPresent( List<PazzleBlock> list, PazzleTelopBox box )
	{
		foreach( PazzleBlock block in list )
		{
			block.ItemBox = box;
			ChangeBlock( block, PazzleBlock.BlockType.PRESENT, (int)box.ItemType );
		}
	}

	/// <summary>
	/// num tiles take characters drawn from the nonzero entries of chara_array.
	/// </summary>
	public void ChangeBlockChara( int[] chara_array, int num )
	{
		List<int> charas = new List<int>( chara_array );
		charas.RemoveAll( c => c <= 0 );
		if( charas.Count == 0 )
		{
			return;
		}
		foreach( PazzleBlock block in PickBlocks( num ) )
		{
			int chara = charas[ss_u.Rand( 0, charas.Count - 1 )];
			ChangeBlock( block, PazzleBlockLotData.GetBlockType( chara ), chara );
		}
	}

	/// <summary>
	/// For sec seconds of play a chain of erase_min is enough; func is called when it ends or is
	/// replaced.
	/// </summary>
	public void SetEraseMinForce( int erase_min, float sec, System.Action func )
	{
		if( m_force_func != func )
		{
			Call( ref m_force_func );
		}
		m_force_min = erase_min;
		m_force_sec = sec;
		m_force_func = func;
	}

	/// <summary>
	/// The next count erasures add GirthRate times the tension; func is called after the last.
	/// </summary>
	public void SetGirthCount( int count, System.Action func )
	{
		if( m_girth_func != func )
		{
			Call( ref m_girth_func );
		}
		m_girth_count = count;
		m_girth_func = func;
	}

	//------------------------------------------------------------
	// フィーバー
	//------------------------------------------------------------
	/// <summary>
	/// Fever lasts FeverStartSec (again from the start if already on); the fever gauge's fills add
	/// seconds. from_gauge plays the kasikoma cut-in that a skill's own cut-in replaces.
	/// </summary>
	public void StartFever( bool from_gauge )
	{
		m_fever_sec = m_fever_start_sec;
		if( m_fever )
		{
			return;
		}
		m_fever = true;
		m_fever_count++;
		ss_DebugLog.I( "Pazzle fever " + m_fever_count, true );
		SetFeverActive( true );
		m_sound.PlayBgm( "PAZ_FEVER" );
		if( from_gauge )
		{
			m_cutin.Play( PazzleCutin.CutinType.KASIKOMA );
			if( m_stage != null )
			{
				m_stage.PlayLiveKasikoma();
			}
		}
		if( m_fever_gauge != null )
		{
			m_fever_gauge.SetTimeLabel( Mathf.CeilToInt( m_fever_sec ) );
			m_fever_gauge.SetValueMaxCallback( sec => m_fever_sec += sec );
		}
	}

	void EndFever()
	{
		m_fever = false;
		SetFeverActive( false );
		m_sound.PlayBgm( "PAZ_NORMAL" );
		if( m_stage != null )
		{
			m_stage.PlayLiveKasikoma( true );
		}
		m_tension.Reset( 0 );
	}

	void SetFeverActive( bool active )
	{
		m_deck.SetBgActive( active );
		m_info.PlayFeverAnim( active );
		m_fever_combo.SetActive( active );
		if( m_stage != null )
		{
			m_stage.SetFeverActive( active );
		}
		if( m_fever_gauge != null )
		{
			m_fever_gauge.SetActive( active );
		}
	}

	//------------------------------------------------------------
	// ヒント, 友達
	//------------------------------------------------------------
	/// <summary>
	/// After HintSec without a trace, the first group of linked same tiles long enough to erase
	/// shows its hint.
	/// </summary>
	void UpdateHint()
	{
		if( !m_play || m_trace.Count > 0 || m_hint_sec >= HintSec )
		{
			return;
		}
		m_hint_sec += Time.fixedDeltaTime;
		if( m_hint_sec >= HintSec )
		{
			foreach( PazzleBlock block in m_list )
			{
				if( block.Type >= PazzleBlock.BlockType.BOMB )
				{
					continue;
				}
				List<PazzleBlock> group = new List<PazzleBlock>() { block };
				for( int i = 0; i < group.Count; i++ )
				{
					group.AddRange( m_list.FindAll( b => !group.Contains( b ) && IsSame( block, b ) && IsNext( group[i], b ) ) );
				}
				if( group.Count >= GetEraseMin() )
				{
					SetHint( group );
					break;
				}
			}
		}
	}

	void SetHint( List<PazzleBlock> group )
	{
		foreach( PazzleBlock block in m_list )
		{
			block.SetHintActive( group != null && group.Contains( block ) );
		}
	}

	/// <summary>
	/// Every FriendEraseCount tiles erased, the next friend shows with a present.
	/// </summary>
	void CountFriend( int count )
	{
		m_friend_erase += count;
		if( m_telop != null && m_friend_erase >= FriendEraseCount )
		{
			m_friend_erase -= FriendEraseCount;
			m_telop.PlayFriendTelop( m_friend_num++ );
		}
	}

	/// <summary>
	/// The friend's present, once it can be taken, comes down in place of an erased tile.
	/// </summary>
	void TakeFriendPresent( List<PazzleBlock> erase )
	{
		PazzleTelopBox box = ( m_telop != null && erase.Count > 0 ) ? m_telop.TakePresentBox() : null;
		if( box != null )
		{
			erase[0].ItemBox = box;
			erase[0].SetNextReserve( PazzleBlock.BlockType.PRESENT, (int)box.ItemType );
		}
	}
}
