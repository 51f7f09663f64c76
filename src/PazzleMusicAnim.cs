/*
 * Plays beat-timed tweens on up to three textures from a CSV. Setup reads tempo and beat count,
 * converts each row's step counts to seconds and keeps one ordered step list per target.
 * FixedUpdate collects elapsed time while playing and while the timer reports busy, and Update
 * moves it into the play clock and starts every step that is due. PlayCharaOut stops that, slides
 * the targets up and fires a callback after a fixed-step countdown.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// One step for one target: offsets or end values with durations in seconds, plus the play time at
/// which it starts.
/// </summary>
public class PazzleMusicAnimData
{
	public Vector3 Pos = Vector3.zero;
	public float PosTime = 0.0f;
	public Vector3 Scale = Vector3.zero;
	public float ScaleTime = 0.0f;
	public Vector3 Rot = Vector3.zero;
	public float RotTime = 0.0f;
	public int Depth = 0;
	public float ExecTime = 0.0f;
	public bool Exec = false;
}

public class PazzleMusicAnim : MonoBehaviour
{
	public const int TARGET_COUNT = 3;
	public UITexture[] TexTargetArray;
	public float OutCharaDuration = 0.5f;
	public float OutCharaWaitTime = 1.0f;

	/// <summary>
	/// One step list and one next-step index per target. Setup reads a new list and starts its
	/// indexes at the first step.
	/// </summary>
	List<PazzleMusicAnimData>[] m_anim_array = new List<PazzleMusicAnimData>[TARGET_COUNT];
	int[] m_anim_exec = new int[TARGET_COUNT];
	int m_bpm = 0;
	int m_beat = 0;
	float m_measure_time = 0.0f;	// 8小節分の時間
	float m_beat_par_mt = 0.0f;		// 1分音符の時間
	/// <summary>
	/// m_passed_sec collects fixed-step time and m_play_sec is the play clock Update advances from
	/// it, so tweens start on Update frames while time follows the fixed step.
	/// </summary>
	float m_play_sec = 0.0f;
	float m_passed_sec = 0.0f;
	bool m_play = false;

	System.Action m_callback_out = null;
	/// <summary>
	/// Seconds left before m_callback_out runs; zero means no exit is pending.
	/// </summary>
	float m_out_time = 0.0f;

	ss_SystemSound m_sound = null;
	PazzleTime m_time = null;

	public bool IsPlay		{ get { return m_play; } }

	void Awake()
	{
		m_sound = ss_uo.GetSound();
		m_time = GameObject.FindObjectOfType<PazzleTime>();

		for( int i=0; i<TARGET_COUNT; i++ )
		{
			m_anim_array[i] = new List<PazzleMusicAnimData>();
		}
	}
	
	// Use this for initialization
	void Start( )
	{
	}

	void Update()
	{
		UpdateAnim();
	}
	
	void FixedUpdate()
	{
		UpdateSec();
		UpdateOut();
	}

	void LateUpdate()
	{

	}

	public void Setup( int music )
	{
		// Music 28 opens Csv/pazzle_music_28, and 5 would open Csv/pazzle_music_05. If opening
		// fails, the previous lists and clocks are kept.
		string path = "Csv/pazzle_music_" + music.ToString( "00" );
		CsvReader csv = new CsvReader();
		if( !csv.Open( path ) )
		{
			ss_DebugLog.W( "Can't open : " + path, true );
			return;
		}

		for( int i=0; i<m_anim_array.Length; i++ )
		{
			m_anim_array[i].Clear();
			m_anim_exec[i] = 0;
		}

		// Rows are skipped until one whose first cell starts with an asterisk; the loop breaks
		// without NextLine, so the BPM is the next cell on that marker row.
		while( !csv.IsEOF() )
		{
			string str = csv.GetItem<string>();
			if( !string.IsNullOrEmpty( str ) && str[0] == '*' )
			{
				// 基準データ読み込み開始
				break;
			}
			csv.NextLine();
		}
		// 基準データ読み込み：BPM
		m_bpm = csv.GetItem<int>();
		csv.NextLine();
		// 基準データ読み込み：拍子
		string beat = csv.GetItem<string>();
		m_beat = csv.GetItem<int>();
		// For example BPM 120 and beat 4 give m_measure_time = 60/120*(4/4) = 0.5 s and
		// m_beat_par_mt = 0.5/4 = 0.125 s, the unit for every step count below.
		csv.NextLine();
		// 基準データから8小節分の時間を秒で求める：60 / BPM * (拍子 / 4)
		m_measure_time = 60.0f / m_bpm * ((float)m_beat / 4.0f);
		// 基準データから1小節の時間を秒で求める：8小節分の時間 / 拍子
		m_beat_par_mt = m_measure_time / (float)m_beat;

		ss_DebugLog.I( "Music No." + music + " BPM=" + m_bpm + ", BEAT=" + m_beat, true );

		// 種別
		csv.NextLine();
		// count is the row index after the type row, so row n starts at n * m_beat_par_mt, e.g.
		// row 8 at 1.0 s with the 0.125 s unit.
		int count = 0;
		while( !csv.IsEOF() )
		{
			// The first two cells of each row are read and discarded to reach the per-target
			// columns.
			csv.GetItem<int>();
			csv.GetItem<int>();
			// Each target takes eight cells in order: x, y, position steps, scale, scale steps, z
			// rotation, rotation steps, depth.
			for( int i=0; i<TARGET_COUNT; i++ )
			{
				PazzleMusicAnimData anim = new PazzleMusicAnimData();
				anim.Pos = new Vector3( csv.GetItem<float>(), csv.GetItem<float>(), 0.0f );
				anim.PosTime = (float)csv.GetItem<int>() * m_beat_par_mt;
				float scale = csv.GetItem<float>();
				anim.Scale = new Vector3( scale, scale, scale );
				anim.ScaleTime = (float)csv.GetItem<int>() * m_beat_par_mt;
				anim.Rot = new Vector3( 0.0f, 0.0f, csv.GetItem<float>() );
				anim.RotTime = (float)csv.GetItem<int>() * m_beat_par_mt;
				anim.Depth = csv.GetItem<int>();
				// Steps with all three durations zero are dropped, so a row can leave a target
				// untouched; lists stay ordered by ExecTime because count only grows.
				if( anim.PosTime != 0.0f || anim.ScaleTime != 0.0f || anim.RotTime != 0.0f )
				{
					anim.ExecTime = m_beat_par_mt * count;
					m_anim_array[i].Add( anim );
				}
			}
			count++;
			csv.NextLine();
		}

		m_play_sec = 0.0f;
		m_passed_sec = 0.0f;
	}

	public void Play()
	{
		m_play = true;
	}

	public void Stop()
	{
		m_play = false;
	}

	/// <summary>
	/// Adds fixed-step time only while m_play and m_time.IsBusy(true) both hold, so the play clock
	/// stops with either.
	/// </summary>
	void UpdateSec()
	{
		// 再生中のみ進める
		if( !m_play )
		{
			return;
		}

		// ポーズ中等は&対応しない
		if( !m_time.IsBusy( true ) )
		{
			return;
		}

		// パッキング
		m_passed_sec += Time.fixedDeltaTime;
	}

	void UpdateAnim()
	{
		// 再生中のみ進める
		if( !m_play )
		{
			return;
		}

		// ポーズ中等は&対応しない
		if( !m_time.IsBusy( true ) )
		{
			return;
		}

		// パッキング
		if( m_passed_sec <= 0.0f )
		{
			return;
		}
		// Several fixed steps between frames are applied together here.
		m_play_sec += m_passed_sec;
		m_passed_sec = 0.0f;

		// 経過時間取得
		float play_sec = m_play_sec;

		// 音楽アニメの設定
		for( int i=0; i<TARGET_COUNT; i++ )
		{
			if( i >= TexTargetArray.Length )
			{
				break;
			}
			
			List<PazzleMusicAnimData> list = m_anim_array[i];
			// 音楽アニメの設定：実行対象のアニメを検索する
			for( int u=m_anim_exec[i]; u<list.Count; u++ )
			{
				// Scanning from the next unstarted index, each step whose ExecTime is reached
				// starts and advances the index; as ExecTime ascends, all steps due after a long
				// frame are caught up at once.
				PazzleMusicAnimData anim = list[u];
				if( anim.ExecTime <= play_sec )
				{
					// 音楽アニメの設定：Tween開始
					StartTween( TexTargetArray[i], anim );
					anim.Exec = true;
					// 音楽アニメの設定：最大数を増やす
					m_anim_exec[i]++;
				}
			}
		}
	}

	/// <summary>
	/// Position and rotation are relative to the transform when the step starts, while scale tweens
	/// to an absolute value; a missing tween component skips that part.
	/// </summary>
	void StartTween( UITexture uit, PazzleMusicAnimData anim )
	{
		if( anim.PosTime != 0 )
		{
			TweenPosition tp = uit.GetComponent<TweenPosition>();
			if( tp != null )
			{
				tp.enabled = true;
				tp.from = uit.transform.localPosition;
				tp.to = tp.from + anim.Pos;
				tp.duration = anim.PosTime;
				tp.ResetToBeginning();
			}
		}

		if( anim.ScaleTime != 0 )
		{
			TweenScale ts = uit.GetComponent<TweenScale>();
			if( ts != null )
			{
				ts.enabled = true;
				ts.from = uit.transform.localScale;
				ts.to = anim.Scale;
				ts.duration = anim.ScaleTime;
				ts.ResetToBeginning();
			}
		}

		if( anim.RotTime != 0 )
		{
			TweenRotation tr = uit.GetComponent<TweenRotation>();
			if( tr != null )
			{
				tr.enabled = true;
				tr.from = uit.transform.localEulerAngles;
				tr.to = tr.from + anim.Rot;
				tr.duration = anim.RotTime;
				tr.ResetToBeginning();
			}
		}
	}

	public void PlayCharaOut( System.Action func )
	{
		Stop();
		for( int i=0; i<TARGET_COUNT; i++ )
		{
			if( i >= TexTargetArray.Length )
			{
				break;
			}
			
			UITexture uit = TexTargetArray[i];
			TweenPosition tp = uit.GetComponent<TweenPosition>();
			if( tp != null )
			{
				tp.enabled = true;
				tp.from = uit.transform.localPosition;
				// Each target slides 800 units up from its current position over OutCharaDuration.
				tp.to = tp.from + new Vector3( 0.0f, 800.0f, 0.0f );
				tp.duration = OutCharaDuration;
				tp.ResetToBeginning();
			}
		}

		m_callback_out = func;
		// The callback waits OutCharaWaitTime, not the tween; with defaults 0.5 and 1.0 it fires
		// half a second after the slide ends.
		m_out_time = OutCharaWaitTime;
	}

	void UpdateOut()
	{
		// Runs even though m_play is false after PlayCharaOut; the callback fires once, then the
		// timer is zeroed so IsOutBusy turns false.
		if( m_out_time > 0.0f )
		{
			m_out_time -= Time.fixedDeltaTime;
			if( m_out_time <= 0.0f )
			{
				if( m_callback_out != null )
				{
					m_callback_out();
				}
				m_out_time = 0.0f;
			}
		}
	}

	public bool IsOutBusy()
	{
		return ( m_out_time > 0.0f );
	}
}
