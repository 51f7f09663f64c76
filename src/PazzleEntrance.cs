/*
 * Drives the pre-puzzle flow through three phases: stage info, team selection, then game start.
 * Phase changes are locked through m_phase_change. Non-final changes run under a fade whose
 * callback swaps the active panel. END runs at once and starts a request chain: event and card
 * checks, then a team update, then the puzzle start request, whose response loads the Game scene.
 * StoryId and ServerParam are static so the stage panel and later scenes can read them.
 * FinalizeScene runs when the scene ends and keeps stage data only if the Game scene is being
 * entered.
 */
using UnityEngine;
using net;

public class PazzleEntrance : MonoBehaviour
{
	public enum Phase
	{
		STAGE,
		TEAM,
		END,
	}

	public static string StoryId = "stg_01_0001";
	/// <summary>
	/// Set to null when starting offline.
	/// </summary>
	public static net.ResponseStoryPuzzleStart ServerParam;
	public float[] FadeTimeArray = { 0.2f, 0.1f, 0.2f };

	public PazzleEntranceStage Stage;
	public PazzleEntranceTeam Team;
	public CharacterTeamRoot TeamRoot;

	private Phase m_phase;
	private Phase m_phase_move;
	/// <summary>
	/// Phase to return to on back; it defaults to STAGE.
	/// </summary>
	private Phase m_phase_back;
	private bool m_phase_change;

	private ss_SceneManager			m_scene_mana;
	private ss_SystemSound			m_sound;
	private CommonSceneChangeFade	m_fade;
	private GameObject				m_current;
	private bool m_move_game;
	private bool m_web_request;



	private void Awake()
	{
		m_scene_mana = FindObjectOfType<ss_SceneManager>();
		m_sound = ss_uo.GetSound();
		m_fade = CommonSceneChangeFade.Instance;
		CharacterData.Instance.SetupCharaSpTexture( StoryId );
	}

	private void Start()
	{
		// STAGE is the default phase, so the stage panel is taken as the one showing.
		m_current = Stage.gameObject;
		if ( m_scene_mana != null ) {
			m_scene_mana.SetSceneEndCallback( FinalizeScene );
			ss_uo.FadeIn();
		}
	}

	private void Update() { }
	private void FixedUpdate() { }
	private void LateUpdate() { }

	private void FinalizeScene()
	{
		// Stage setup data is reset unless MoveSceneGame ran.
		if ( m_move_game == false ) {
			PazzleData.ResetMasterStage();
		}
		TeamRoot.FinalizeScene();
		Stage.Release();
	}

	// フェーズ変更.
	public void ChangePhase( Phase ph )
	{
		if ( m_scene_mana != null ) {
			if ( m_scene_mana.IsBusy() == true ) { return; }
		} else {
			// Without a scene manager the game cannot be started, so END is refused.
			if ( ph == Phase.END ) { return; }
		}

		// Requests are ignored while a change is pending; the flag is cleared in the private
		// ChangePhase.
		if ( m_phase_change == true ) { return; }
		m_phase_move = ph;
		m_phase_change = true;

		if ( ph == Phase.END ) {
			ChangePhase();
		} else {
			// The private ChangePhase runs as the fade callback, so the panel swap happens during
			// the fade.
			m_fade.StartMove( FadeTimeArray[0], FadeTimeArray[1], FadeTimeArray[2], ChangePhase );
		}
	}

	// バックキーボタンの前フェーズへ.
	public void ChangePhaseBack()
	{
		ChangePhase( m_phase_back );
	}

	// SEボタンの次フェーズへ.
	public void ChangePhaseNext()
	{
		// By enum arithmetic, STAGE goes to TEAM and TEAM goes to END.
		ChangePhase( m_phase + 1 );
	}

	private void ChangePhase()
	{
		if ( m_phase_change == true ) {
			// フェーズ変更.
			if ( m_phase != m_phase_move ) {
				switch ( m_phase_move ) {
					case Phase.STAGE:
						m_current.SetActive( false );
						m_current = Stage.gameObject;
						break;
					case Phase.TEAM:
						m_current.SetActive( false );
						m_current = Team.gameObject;
						break;
					case Phase.END:
						// For END the team panel stays active, since m_current is not deactivated.
						if ( RequestGameStart() == false ) {
							// 失敗したら元に戻す.
							m_phase_move = m_phase;
							m_phase_change = false;
							return;
						}
						m_current = null;
						break;
				}
				if ( m_current ) {
					m_current.SetActive( true );
				}
				// Set only after a real change, so back from TEAM returns to STAGE.
				m_phase_back = m_phase;
				m_phase       = m_phase_move;
			}
			m_phase_change = false;
		}
	}

	// Game Scene へ移行.
	private void MoveSceneGame()
	{
		ss_SoundLoader loader = ss_uo.GetSound().GetComponent<ss_SoundLoader>();
		loader.Load( CharacterData.Instance.TeamSelectNum, PazzleData.GetVoiceCharaArray() );
		m_scene_mana.LoadSceneNextAdd( "Game" );
		// Unused assets are freed after the Game scene loads.
		m_scene_mana.SetAfterLoadCallback( UnloadResources );
		m_sound.PlaySe( "SE_OK" );

		// Tells FinalizeScene to keep the stage data.
		m_move_game = true;
	}

	// リソースを開放します.
	private static void UnloadResources()
	{
		Resources.UnloadUnusedAssets();
	}

	// ゲームスタートチェック.
	private bool CheckEventRange( MasterStage ms )
	{
		// A stage missing from master data is let through.
		if ( ms == null ) { return true; }

		// error_index = 1 : EventHistory.
		// error_index = 2 : WeeklyQuest.
		// error_index = 3 : SubScenario.

		int error_index = 0;

		// The checks run in order; the first failure picks the dialog messages and the later
		// checks are skipped.
		HomeEvent.TimeRangeT range = HomeEvent.GetEventTimeRange( ms );
		if ( range != HomeEvent.TimeRangeT.NotEvent && range != HomeEvent.TimeRangeT.Open ) {
			error_index = 1;
		}

		if ( error_index == 0 ) {
			HomeEvent.WeeklyQuestT range2 = HomeEvent.GetWeeklyQuest( ms );
			if ( range2 != HomeEvent.WeeklyQuestT.NotQuestStage && range2 != HomeEvent.WeeklyQuestT.MatchDay ) {
				error_index = 2;
			}
		}

		if ( error_index == 0 ) {
			HomeEvent.SubScenarioT range3 = HomeEvent.GetSubScenario( ms );
			if ( range3 != HomeEvent.SubScenarioT.NotSubScenario && range3 != HomeEvent.SubScenarioT.Open ) {
				error_index = 3;
			}
		}

		if ( error_index != 0 ) {
			CommonDialog.Info info = new CommonDialog.Info();
			// Fixed text is used when master data has not been received.
			if ( WebMasterData.Instance.IsRecv == true ) {
				int mes1 = 165, mes2 = 168;
				switch ( error_index ) {
				case 1: mes1 = 161; mes2 = 162; break;
				case 2: mes1 = 163; mes2 = 167; break;
				case 3: mes1 = 165; mes2 = 168; break;
				}
				info.Title.Sentence = WebMasterData.Instance.GetMessage( mes1 );
				info.Body.Sentence  = WebMasterData.Instance.GetMessage( mes2 );
			} else {
				info.Title.Sentence = "イベントエラー";
				info.Body.Sentence  = "既に終了したイベントです。\nタイトルへ戻ります。";
			}
			// Closing the dialog returns to the Title root.
			CommonDialog.Instance.Open( info, CloseEventRangeDialog );
			return false;
		}

		return true;
	}

	// イベント期間外エラーダイアログ.
	private void CloseEventRangeDialog( CommonDialog.ButtonId res )
	{
		if ( m_scene_mana != null ) {
			m_scene_mana.LoadSceneRoot( "Title" );
		}

		CommonDialog.Instance.Close();
	}

	// カード枠オーバーチェック.
	private bool CheckCardLimit()
	{
		int count = CharacterData.Instance.GetCharaCount();
		// A count equal to the maximum passes: with a maximum of 100, 100 cards pass and 101 open
		// the dialog.
		if ( count <= UserPrefs.Instance.User.CardBoxMax ) {
			return true;
		}

		CommonDialog.Info info = new CommonDialog.Info();
		if ( WebMasterData.Instance.IsRecv == true ) {
			info.Title.Sentence = WebMasterData.Instance.GetMessage( 81 );
			info.Body.Sentence = WebMasterData.Instance.GetMessage( 82 );
		} else {
			info.Title.Sentence = "カード数オーバー";
			info.Body.Sentence  = "所持カード数が上限を超えています。\nカードを整理するか\nカード枠を拡張してください。";
		}
		info.FrameSize = new Vector2( 580, 360f );
		info.Buttons = new CommonDialog.ButtonId[] { CommonDialog.ButtonId.GO_TEAM, CommonDialog.ButtonId.GO_SHOP };
		CommonDialog.Instance.Open( info, CloseCardLimitDialog );
		return false;
	}

	// カード数オーバーダイアログの終了アクション.
	private void CloseCardLimitDialog( CommonDialog.ButtonId res )
	{
		// Any other button only closes the dialog.
		switch ( res ) {
		case CommonDialog.ButtonId.GO_TEAM:
			if ( m_scene_mana != null ) {
				m_scene_mana.LoadSceneRoot( "CharaMenu" );
			}
			break;
		case CommonDialog.ButtonId.GO_SHOP:
			if ( m_scene_mana != null ) {
				m_scene_mana.LoadSceneRoot( "Shop" );
			}
			break;
		}
		CommonDialog.Instance.Close();
	}

	// ゲーム開始リクエスト.
	private bool RequestGameStart()
	{
		// ログインしている場合.
		if ( Logined.Instance.IsLogined == true ) {
			// イベント期間チェック.
			MasterStage ms = WebMasterData.Instance.Master.masterStage.Find( elm => elm.id == StoryId );
			if ( CheckEventRange( ms ) == false ) { return false; }

			// 所持カードオーバーチェック.
			if ( CheckCardLimit() == false ) { return false; }
		}

		CharacterTeamRoot root = FindObjectOfType<CharacterTeamRoot>();
		// Returns true before the start request is sent; that request follows when the team update
		// calls back.
		root.RequestTeamUpdate( true, CallPazzleStart );
		return true;
	}

	// ゲームスタート処理を呼ぶ.
	private void CallPazzleStart()
	{
		RequestPazzleStart();
	}

	// [WebAPI]ぱずるスタートリクエスト.
	private void RequestPazzleStart()
	{
		// ログインしている場合.
		if ( Logined.Instance.IsLogined == true ) {
			m_web_request = true;

			ss_DebugLog.I( "Web request : StoryPuzzleStart - " + StoryId + " Team=" + ( CharacterData.Instance.TeamSelectNum + 1 ), true );
			// TeamSelectNum + 1 is sent, so selection 0 goes out as team 1.
			WebAPI.StoryPuzzleStart( ResponsePazzleStart, CharacterData.Instance.TeamSelectNum + 1, StoryId );
		// ログインしていない場合.
		} else {
			// Offline entry goes straight to the game with no server data and no game id.
			MoveSceneGame();
			ServerParam = null;
			SceneGame.GameId = string.Empty;
		}
	}

	private void RetryCallback()
	{
		// リトライ状態へ.
		drop.Web.SetRetryMode(true);

		// リトライ.
		RequestPazzleStart();
	}

	// [WebAPI]受信.
	private void ResponsePazzleStart( ResponseStoryPuzzleStart response, int error )
	{
		ss_DebugLog.I( "Web response : ResponsePazzleStart  GameId=" + response.gameId, true );

		if ( error != 0 ) {
			// Both dialog actions resend the request, so the flow continues only after a response
			// succeeds.
			WebApiErrorDialogCommand.Instance.SetRetryAction( RetryCallback );
			WebApiErrorDialogCommand.Instance.SetCloseAction( RetryCallback );
			ss_DebugLog.W( "Error=" + error + " Msg=" + response.errMessage + " Status=" + response.statusCode, true );
			return;
		}

		// The game id and the full response are kept in statics where later scenes can read them.
		SceneGame.GameId = response.gameId;
		ServerParam = response;

		// リソース配置.
		UserPrefs.Instance.WebSetResourceInfo( response.resource );
		
		// WebAPI送信完了.
		m_web_request = false;

		MoveSceneGame();
	}
}
