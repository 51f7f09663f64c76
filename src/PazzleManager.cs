/*
 * Runs one puzzle round from setup to result. Awake gathers the scene's puzzle components and
 * loads the tutorial. Start sizes the board and configures tension, time and fever from received
 * mission data or inspector defaults. LateUpdate drives the waits before start and after finish.
 * The round ends through FinishGame, the callback given to the beat or the timer: it plays the
 * finish animation and sets m_wait_finish, and LateUpdate then calls StartResult once effects
 * settle or the frame timeout runs out. The public Change* handlers parse label text and either
 * apply it or write the current value back.
 */
using UnityEngine;

public class PazzleManager : MonoBehaviour
{
	private PazzleTime m_time = null;
	private PazzleData m_data = null;
	private PazzleBlockRoot m_root = null;
	private PazzleBeat m_beat = null;
	private PazzleScore m_score = null;
	private PazzleTensionGauge m_tension = null;
	private PazzleFeverGauge m_fever_gauge = null;
	private PazzlePanelFront m_front = null;
	private PazzlePanelInfo m_info = null;
	private PazzleStage m_stage = null;
	private PazzleTelop m_telop = null;
	private PazzlePause m_pause = null;
	private PazzleMusicAnim m_music_anim = null;
	private PazzleItem m_item = null;
	private PazzleSkill m_skill = null;
	private PazzleCutin m_cutin = null;
	private PazzleCharaDeck m_chara_deck = null;
	/// <summary>
	/// The two waiting phases read by LateUpdate; an if/else chain checks them, so only one is
	/// acted on per frame.
	/// </summary>
	private bool m_wait_start = false;
	private bool m_wait_finish = false;
	/// <summary>
	/// Frames left before the finish wait is forced to end; FinishGame sets it and LateUpdate
	/// counts it down only while something is still busy.
	/// </summary>
	private int m_wait_finish_frame = 0;
	private int m_tuto_num = 0;
	ss_SystemPad m_pad = null;
	ss_SystemSound m_sound = null;
	ss_SceneManager m_scene_mana = null;
	SceneGame m_game = null;
	PazzleTutorial m_tuto = null;

	public int BombMax = 4;
	/// <summary>
	/// Inspector defaults used when no mission data applies; DefaultBlockEraseOnpu and
	/// DefaultFeverTime are applied in Start on every path.
	/// </summary>
	public int DefaultBlockLineX = 5;
	public int DefaultBlockLineY = 5;
	public int DefaultBlockEraseMin = 2;
	public int DefaultBlockEraseOnpu = 5;
	public int DefaultLimitTime = 60;
	public int DefaultFeverTime = 10;
	public PazzleBlockRoot.EraseRule DefaultEraseRule;

	public GameObject RootSetup;
	public UIButton ButtonSetup;
	public GameObject RootResult;
	public UILabel LabelSetupBlockX;
	public UILabel LabelSetupBlockY;
	/// <summary>
	/// Given to the fever gauge in Start and read back by ChangeKeepScore and ChangeKeepSecAdd when
	/// a label is rejected; each handler checks its index against its own array.
	/// </summary>
	public int[] DefaultFeverLimitArray;
	public int[] DefaultFeverSecArray;
	public Transform ParentTutorial;
	/// <summary>
	/// A positive value overrides PazzleData.TutorialNum in Awake; zero or negative leaves the
	/// stored number in use.
	/// </summary>
	public int DebugTutorialNum;

	void Awake()
	{
		// Clears the shared pause flag first so a value left by OpenSetup or the pause panel does
		// not carry into this round.
		ss_u.SetPause(false);
		m_time = GameObject.FindObjectOfType<PazzleTime>();
		m_data = GameObject.FindObjectOfType<PazzleData>();
		m_root = GameObject.FindObjectOfType<PazzleBlockRoot>();
		m_beat = GameObject.FindObjectOfType<PazzleBeat>();
		m_score = GameObject.FindObjectOfType<PazzleScore>();
		m_tension = GameObject.FindObjectOfType<PazzleTensionGauge>();
		m_fever_gauge = GameObject.FindObjectOfType<PazzleFeverGauge>();
		m_front = GameObject.FindObjectOfType<PazzlePanelFront>();
		m_info = GameObject.FindObjectOfType<PazzlePanelInfo>();
		m_stage = GameObject.FindObjectOfType<PazzleStage>();
		m_telop = GameObject.FindObjectOfType<PazzleTelop>();
		m_pause = GameObject.FindObjectOfType<PazzlePause>();
		m_music_anim = GameObject.FindObjectOfType<PazzleMusicAnim>();
		m_item = GameObject.FindObjectOfType<PazzleItem>();
		m_skill = GameObject.FindObjectOfType<PazzleSkill>();
		m_cutin = GameObject.FindObjectOfType<PazzleCutin>();
		m_chara_deck = GameObject.FindObjectOfType<PazzleCharaDeck>();
		m_pad = ss_uo.GetPad();
		m_sound = ss_uo.GetSound();
		m_scene_mana = GameObject.FindObjectOfType<ss_SceneManager>();
		m_game = GameObject.FindObjectOfType<SceneGame>();

		if( DebugTutorialNum > 0 )
		{
			m_tuto_num = DebugTutorialNum;
		}
		else
		{
			m_tuto_num = PazzleData.TutorialNum;
		}
		// Start and LateUpdate test m_tuto for null, so the round also runs without a tutorial.
		m_tuto = PazzleTutorial.LoadData( m_tuto_num, ParentTutorial );
	}
	
	// Use this for initialization
	void Start()
	{
		// Mission data sizes the board when a scene manager exists or the debug flag is set, and
		// both branches do the same; otherwise the inspector grid size is used. GravityTopY is
		// written on m_root.ObjectBlock's PazzleBlock before Init runs.
		if( m_scene_mana != null )
		{
			PazzleMissionData data = m_data.MissionData;
			m_root.ObjectBlock.GetComponent<PazzleBlock>().GravityTopY = data.BlockTopY;
			m_root.Init( DefaultEraseRule, data.BlockLineX, data.BlockLineY, DefaultBlockEraseMin );
		}
		else if( m_data.DebugMissionDataSet )
		{
			PazzleMissionData data = m_data.MissionData;
			m_root.ObjectBlock.GetComponent<PazzleBlock>().GravityTopY = data.BlockTopY;
			m_root.Init( DefaultEraseRule, data.BlockLineX, data.BlockLineY, DefaultBlockEraseMin );
		}
		else
		{
			m_root.Init( DefaultEraseRule, DefaultBlockLineX, DefaultBlockLineY, DefaultBlockEraseMin );
		}
		// Applied after Init on every branch, so the onpu erase count and fever start time come
		// from the inspector defaults here.
		m_root.ChangeEraseBomb( DefaultBlockEraseOnpu );
		m_root.SetFeverStartSec( DefaultFeverTime );

		// With a beat component the round ends from the beat's finish callback, and no start wait
		// or tutorial runs; without one, LateUpdate starts the round once the tutorial and falling
		// blocks are done.
		if( m_beat != null )
		{
			// ビートによるプレイ計測
			m_beat.SetCallbackFinish( FinishGame );
		}
		else
		{
			// 時間内クリアタイプのゲーム開始
			m_wait_start = true;

			// チュートリアル
			if( m_tuto != null )
			{
				m_tuto.Play( m_tuto_num, null );
			}
		}

		// テンションゲージ設定
		if( m_data.IsRecv() )
		{
			// 送られたデータによって設定
			PazzleMissionData data = m_data.MissionData;
			// With received data the timer is only initialised from data.GameSec here; StartPazzle
			// starts it after the start animation.
			m_score.RankScoreList = data.ScoreArray;
			m_tension.Setup( data.TensionMax, 0, data.TensionBonusIn );
			m_tension.SetupCombo( data.TensionComboSec, data.TensionComboAdd, data.TensionComboBoost );
			m_tension.SetupDown( data.TensionDownSec, data.TensionDownValue );

			// 時間設定
			m_time.Init( data.GameSec, FinishGame );
		}
		else
		{
			// 初期設定
			m_tension.Setup( m_score.RankScoreList, 0, 0 );

			// With defaults and no beat, the timer is initialised with DefaultLimitTime and
			// started at once; StartPazzle calls StartMeasure again after the start animation.
			if( m_beat == null )
			{
				// 時間設定
				m_time.Init( DefaultLimitTime, FinishGame );
				m_time.StartMeasure();
			}
		}

		// ボーナスキープゲージ設定
		if( m_fever_gauge != null )
		{
			// The fever gauge starts configured with the default arrays but hidden.
			m_fever_gauge.Setup( DefaultFeverLimitArray, DefaultFeverSecArray, 0 );
			m_fever_gauge.SetActive( false );
		}

		// 音楽アニメ設定
		m_music_anim.Setup( 28 );

		// BGM
		m_sound.StopBgm();

		// ポーズボタン無効にしておく
		m_info.ButtonPause.enabled = false;
	}

	void Update()
	{

	}

	void FixedUpdate()
	{

	}

	void LateUpdate()
	{
		// Three exclusive phases are handled in order: waiting to start, waiting to finish, and
		// idle with the timer stopped, where the back key leaves only under the scene manager
		// without SceneGame.
		if( m_wait_start )
		{
			if( m_tuto != null && m_tuto.IsBusy() )
			{
				// チュートリアル中
				return;
			}
			else if( !m_root.IsBlockFall() )
			{
				// ゲームスタート演出後開始
				m_front.PlayAnim( PazzlePanelFront.AnimType.START, StartPazzle );
				// Cleared right after queuing the start animation so it is queued once;
				// StartPazzle runs when that animation ends.
				m_wait_start = false;
			}
		}
		else if( m_wait_finish )
		{
			// 終了演出待ち
			bool is_busy = m_front.IsPlayAnim() || m_info.IsBusy() || m_item.HaveGetItem();

			// 一点バグの為、可能性を排除する為に時間でタイムアウトさせる
			if( is_busy && m_wait_finish_frame > 0 )
			{
				// The countdown moves only while something is busy; from 500 it forces the result
				// after 500 busy LateUpdate calls, even if an item pickup never clears.
				m_wait_finish_frame--;
				if( m_wait_finish_frame == 0 )
				{
					ss_DebugLog.I( "Pazzle finish wait is timeout", true );
					is_busy = false;
				}
			}

			// 演出待ちじゃなければ終了
			if( !is_busy )
			{
				// m_wait_finish is cleared after StartResult so the result is started once.
				StartResult();
				m_wait_finish = false;
			}
		}
		else if( !m_time.IsPlay() && m_scene_mana != null && m_game == null )
		{
			// バックキー：メインシーン
			if( m_pad.CheckTrigger( ss_SystemPad.CheckType.BACK ) )
			{
				// リザルト画面へ飛ばずに全ゲーム終了
				SceneGameResult.LoadSceneBack( false, false );
			}
		}
	}

	/// <summary>
	/// Callback of the START front animation: starts the timer, block play, music animation and BGM
	/// together, and only now enables the pause button that Start disabled.
	/// </summary>
	void StartPazzle()
	{
		m_time.StartMeasure();
		m_root.StartGame();
		m_music_anim.Play();
		m_sound.PlayBgm( "PAZ_NORMAL" );
		m_info.ButtonPause.enabled = true;
		m_score.PlayTeamBonus();

		if( m_stage != null )
		{
			// メンバー, マネージャーのアニメ開始
			m_stage.SetLiveAnimPlay( true );
		}
	}

	/// <summary>
	/// Called by the timer or beat when play ends. It stops blocks and stage animation and plays
	/// the finish effects, then hands off to LateUpdate through m_wait_finish instead of showing
	/// results directly, so those effects can complete first.
	/// </summary>
	void FinishGame()
	{
		m_root.FinishGame();

		if( m_stage != null )
		{
			// メンバー, マネージャーのアニメ終了
			m_stage.SetLiveAnimPlay( false );
		}

		// 友達ポップが出ていれば消す
		if( m_telop != null )
		{
			m_telop.OutFriendTelop();
		}

		// ゲーム終了演出
		m_front.PlayAnim( PazzlePanelFront.AnimType.FINISH, null );
		ss_uo.GetSound().PlayVoice( "VO_PAZ_FINISH" );

		// ポーズボタン無効化
		m_info.ButtonPause.enabled = false;

		// 演出終了まで終了処理停止
		m_wait_finish = true;

		// 一点バグの為、可能性を排除する為に時間でタイムアウトさせる
		m_wait_finish_frame = 500;

		// ログ
		ss_DebugLog.I( "Pazzle finish", true );
	}

	/// <summary>
	/// Inside SceneGame, score, coin, fever count, making count and presents go to SceneGameResult
	/// before the bonus or result scene opens; in a local test scene with RootResult, the result
	/// panel shows a clear text and stars; otherwise only a log line is written.
	/// </summary>
	void StartResult()
	{
		// シーンの設定
		if( m_game != null )
		{
			SceneGameResult result = GameObject.FindObjectOfType<SceneGameResult>();

			// スコアを渡す
			result.SetScore( m_score.Score );
			result.SetCoin( m_score.Money );

			// リザルトに渡すデータ
			PazzleCharaDeck deck = GameObject.FindObjectOfType<PazzleCharaDeck>();
			result.SetParam( m_root.FeverCount, deck.MakingCount );

			// リーダープレゼント
			result.SetPresent( m_item.GetPresentArray(), m_item.GetPresentNumArray() );

			// ボーナス or リザルトへ
			if( m_tension.CheckBonusMode() )
			{
				// 演出
				m_music_anim.PlayCharaOut( StartBonusScene );
				// StartBonusScene runs later from PlayCharaOut's callback after OutCharaWaitTime
				// of fixed steps, so the BGM keeps playing until then.
				m_sound.PlayVoice( "VO_BONUS_IN_0" );
				m_sound.PlaySe( "PAZ_TO_RYH" );
			}
			else
			{
				// ログ
				ss_DebugLog.I( "To Result from Pazzle", true );

				// BGM
				m_sound.StopBgm();

				// リザルト
				m_game.SetSceneActive( "GameResult", true );
			}
		}
		// ローカルシーンでのテスト設定
		else if( RootResult )
		{
			RootResult.SetActive( true );
			UILabel l_result = RootResult.transform.FindChild( "l_result" ).GetComponent<UILabel>();
			UILabel l_rank = RootResult.transform.FindChild( "l_rank" ).GetComponent<UILabel>();

			int rank = m_score.GetRank();
			// Rank 1 or more counts as a clear with one star per rank, e.g. rank 3 gives three
			// stars; rank 0 or below shows Failed with an empty star label.
			if( rank >= 1 )
			{
				l_result.text = "CLEAR !!";
				l_result.color = new Color( 1.0f, 0.8f, 0.6f );
				l_rank.text = string.Empty;
				for( int i=0; i<rank; i++ )
				{
					l_rank.text += "★";
				}
			}
			else
			{
				l_result.text = "Failed...";
				l_result.color = new Color( 0.9f, 0.9f, 1.0f );
				l_rank.text = string.Empty;
			}
		}
		else
		{
			// ログ
			ss_DebugLog.I( "Finish (debug)", true );
		}
	}

	/// <summary>
	/// Callback from PlayCharaOut, reached only through StartResult's SceneGame branch, where
	/// m_game is set.
	/// </summary>
	void StartBonusScene()
	{
		m_sound.StopBgm();
		m_game.SetSceneActive( "RhythmAction", true );
	}

	/// <summary>
	/// Rebuilds the board at the given size (0 and 0 when called from Reset), clears score and
	/// tension, hides the test result panel, then restarts the beat or re-initialises the timer
	/// with DefaultLimitTime without starting it.
	/// </summary>
	public void ResetGame( int block_x=0, int block_y=0 )
	{
		m_root.InitBlock( block_x, block_y );
		m_score.Reset();
		m_tension.Reset( 0 );

		if( RootResult )
		{
			RootResult.SetActive( false );
		}

		// ビートのリセット
		if( m_beat != null )
		{
			m_beat.StartPlay( true );
		}
		else
		{
			// 時間ゲーム
			m_time.Init( DefaultLimitTime, FinishGame );
		}
	}

	/// <summary>
	/// Each of the four components must have been found in Awake, as no null check is made here.
	/// </summary>
	public void Release()
	{
		m_skill.ReleasePazzle();
		m_cutin.Release();
		m_chara_deck.Release();
		m_telop.Release();
	}

	/// <summary>
	/// Does nothing while the global pause flag is already set, so repeated presses do not call
	/// SetPause(true) again.
	/// </summary>
	public void PushPause()
	{
		if( !ss_u.GetPause() )
		{
			// ポーズ開始
			m_pause.SetPause( true );
		}
	}

	public void Reset()
	{
		ResetGame();
	}

	/// <summary>
	/// Both labels must parse as integers; if either fails, nothing changes and the labels keep
	/// their text.
	/// </summary>
	public void ChangePazzleBlock()
	{
		int set_x = 0;
		int set_y = 0;
		if( int.TryParse( LabelSetupBlockX.text, out set_x ) && int.TryParse( LabelSetupBlockY.text, out set_y ) )
		{
			// 盤面の再作成
			ResetGame( set_x, set_y );
		}
	}

	/// <summary>
	/// The beat handlers share one pattern: a positive value is applied, zero or negative is
	/// replaced in the label by the current value, and text that does not parse is left as typed.
	/// </summary>
	public void ChangeBeatCount( UILabel uil )
	{
		int new_count = 0;
		if( int.TryParse( uil.text, out new_count ) )
		{
			if( new_count > 0 )
			{
				m_beat.SetBeatCount( new_count, false );
				ss_u.PRINT( "Set BeatCount = " + new_count );
			}
			else
			{
				uil.text = string.Empty + m_beat.BeatCount;
			}
		}
	}

	public void ChangeBeatMax( UILabel uil )
	{
		int new_max = 0;
		if( int.TryParse( uil.text, out new_max ) )
		{
			if( new_max > 0 )
			{
				m_beat.SetBeatMax( new_max, false );
				ss_u.PRINT( "Set BeatMax = " + new_max );
			}
			else
			{
				uil.text = string.Empty + m_beat.BeatMax;
			}
		}
	}

	/// <summary>
	/// The label holds milliseconds, e.g. 500 becomes 0.5 seconds, but a non-positive entry is
	/// replaced by BeatSec in seconds.
	/// </summary>
	public void ChangeBeatSec( UILabel uil )
	{
		int new_sec_ms = 0;
		if( int.TryParse( uil.text, out new_sec_ms ) )
		{
			if( new_sec_ms > 0 )
			{
				float new_sec = (float)new_sec_ms / 1000.0f;
				m_beat.SetBeatSec( new_sec, false );
				ss_u.PRINT( "Set BeatSec = " + new_sec );
			}
			else
			{
				uil.text = string.Empty + m_beat.BeatSec;
			}
		}
	}

	/// <summary>
	/// The erase count is the third underscore-separated part of the sender's name, e.g. a_b_3
	/// targets erase count 3; names with fewer than three parts are ignored. Unparsable text shows
	/// the stored score when that index exists.
	/// </summary>
	public void ChangeScoreAdd( UILabel uil, GameObject self )
	{
		string[] tags = self.name.Split( '_' );
		if( tags.Length > 2 )
		{
			// 変更したい消去数取得
			int erase_num = int.Parse( tags[2] );
			
			int new_score = 0;
			if( int.TryParse( uil.text, out new_score ) )
			{
				m_score.ChangeScoreAdd( erase_num, new_score );
			}
			else
			{
				if( erase_num < m_score.EraseScoreList.Length )
				{
					uil.text = string.Empty + m_score.EraseScoreList[erase_num];
				}
			}
		}
	}

	/// <summary>
	/// Unlike the beat handlers, any parsed integer, zero or negative included, is accepted; only
	/// unparsable text restores the current value.
	/// </summary>
	public void ChangeScoreAddOver( UILabel uil )
	{
		int new_score = 0;
		if( int.TryParse( uil.text, out new_score ) )
		{
			m_score.EraseOverScore = new_score;
			ss_u.PRINT( "Erase over add : " + new_score );
		}
		else
		{
			uil.text = string.Empty + m_score.EraseOverScore;
		}
	}

	public void ChangeScoreAddFail( UILabel uil )
	{
		int new_score = 0;
		if( int.TryParse( uil.text, out new_score ) )
		{
			m_score.FailedScore = new_score;
			ss_u.PRINT( "Faild add : " + new_score );
		}
		else
		{
			uil.text = string.Empty + m_score.FailedScore;
		}
	}

	public void ChangeRankScore( UILabel uil, GameObject self )
	{
		string[] tags = self.name.Split( '_' );
		if( tags.Length > 2 )
		{
			// 変更したいランク数取得
			int rank_num = int.Parse( tags[2] );
			
			int new_score = 0;
			if( int.TryParse( uil.text, out new_score ) )
			{
				m_score.ChangeRankScore( rank_num, new_score );
				// Tension is set up again from the updated rank list and the current score so the
				// gauge reflects the changed rank scores.
				m_tension.Setup( m_score.RankScoreList, m_score.Score, 0 );
			}
			else
			{
				if( rank_num < m_score.RankScoreList.Length )
				{
					uil.text = string.Empty + m_score.RankScoreList[rank_num];
				}
			}
		}
	}

	public void ChangeEraseMin( UILabel uil )
	{
		int new_num = 0;
		if( int.TryParse( uil.text, out new_num ) )
		{
			m_root.ChangeEraseMin( new_num );
			ss_u.PRINT( "EraseMin : " + new_num );
		}
		else
		{
			uil.text = string.Empty + m_root.BlockEraseMin;
		}
	}

	public void ChangeEraseOnpu( UILabel uil )
	{
		int new_num = 0;
		if( int.TryParse( uil.text, out new_num ) )
		{
			m_root.ChangeEraseBomb( new_num );
			ss_u.PRINT( "EraseOnpu : " + new_num );
		}
		else
		{
			uil.text = string.Empty + m_root.BlockEraseBomb;
		}
	}

	/// <summary>
	/// The name's third part is read as 1-based and clamped at zero: a_b_1 and a_b_0 both map to
	/// index 0.
	/// </summary>
	public void ChangeOnpuScoreAdd( UILabel uil, GameObject self )
	{
		string[] tags = self.name.Split( '_' );
		if( tags.Length > 2 )
		{
			// 変更したい消去数取得
			int erase_num = Mathf.Max( (int.Parse( tags[2] ) - 1), 0 );
			
			int new_score = 0;
			if( int.TryParse( uil.text, out new_score ) )
			{
				m_score.ChangeBombScoreAdd( erase_num, new_score );
			}
			else
			{
				if( erase_num < m_score.EraseBombScoreList.Length )
				{
					uil.text = string.Empty + m_score.EraseBombScoreList[erase_num];
				}
			}
		}
	}

	/// <summary>
	/// The new limit is stored for the next ResetGame, while the running timer changes only when
	/// RootResult exists and is hidden.
	/// </summary>
	public void ChangeLimitTime( UILabel uil )
	{
		int new_time = 0;
		if( int.TryParse( uil.text, out new_time ) )
		{
			DefaultLimitTime = new_time;
			if( RootResult && !RootResult.activeSelf )
			{
				m_time.ChangeGameSec( new_time );
			}
			ss_u.PRINT( "Limit time (sec) : " + new_time );
		}
		else
		{
			uil.text = string.Empty + DefaultLimitTime;
		}
	}

	/// <summary>
	/// The label is restored with FeverStartSec truncated to int, e.g. 10.7 shows as 10.
	/// </summary>
	public void ChangeFeverSec( UILabel uil )
	{
		int new_sec = 0;
		if( int.TryParse( uil.text, out new_sec ) )
		{
			m_root.SetFeverStartSec( new_sec );
			ss_u.PRINT( "Fever time (sec) : " + new_sec );
		}
		else
		{
			uil.text = string.Empty + (int)m_root.FeverStartSec;
		}
	}

	/// <summary>
	/// The index is the 1-based name part minus one, bounded by DefaultFeverSecArray; zero or less,
	/// like unparsable text, restores the default entry rather than the gauge's current value.
	/// </summary>
	public void ChangeKeepSecAdd( UILabel uil, GameObject self )
	{
		string[] tags = self.name.Split( '_' );
		if( tags.Length > 2 )
		{
			// 変更したい追加時間
			int add_num = Mathf.Max( (int.Parse( tags[2] ) - 1), 0 );
			if( add_num < DefaultFeverSecArray.Length )
			{
				int new_value = 0;
				if( int.TryParse( uil.text, out new_value ) && new_value > 0 )
				{
					m_fever_gauge.ChangeSecAdd( add_num, new_value );
				}
				else
				{
					uil.text = string.Empty + DefaultFeverSecArray[add_num];
				}
			}
		}
	}

	/// <summary>
	/// Same scheme as ChangeKeepSecAdd, bounded by and restored from DefaultFeverLimitArray.
	/// </summary>
	public void ChangeKeepScore( UILabel uil, GameObject self )
	{
		string[] tags = self.name.Split( '_' );
		if( tags.Length > 2 )
		{
			// 時間ボーナスに必要なスコア
			int score_num = Mathf.Max( (int.Parse( tags[2] ) - 1), 0 );
			if( score_num < DefaultFeverLimitArray.Length )
			{
				int new_value = 0;
				if( int.TryParse( uil.text, out new_value ) && new_value > 0 )
				{
					m_fever_gauge.ChangeLimitScore( score_num, new_value );
				}
				else
				{
					uil.text = string.Empty + DefaultFeverLimitArray[score_num];
				}
			}
		}
	}

	/// <summary>
	/// Opening the setup panel sets the global pause flag and closing clears it; the activeSelf
	/// checks stop repeated calls from setting the flag again.
	/// </summary>
	public void OpenSetup()
	{
		if( !RootSetup.activeSelf )
		{
			RootSetup.SetActive( true );
			ss_u.SetPause( true );
		}
	}

	public void CloseSetup()
	{
		if( RootSetup.activeSelf )
		{
			RootSetup.SetActive( false );
			ss_u.SetPause( false );
		}
	}

	/// <summary>
	/// Leaves only with a scene manager that is not busy, so a scene load already under way is not
	/// started again.
	/// </summary>
	public void PushBack()
	{
		if( m_scene_mana != null && !m_scene_mana.IsBusy() )
		{
			// メインシーンを読み込む
			SceneGameResult.LoadSceneBack( false, false );
		}
	}
}
