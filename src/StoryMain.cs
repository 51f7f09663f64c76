/*
 * Runs a story menu screen as a small mode machine: StoryMain holds the current ModeT, the
 * selected scenario and chapter indexes, and an Exit flag that blocks input while a transition
 * coroutine runs. Each button handler checks Exit, plays a sound and starts a coroutine that sets
 * Exit, waits a short delay or until the screen-change fade reaches its centre stop, then switches
 * Mode, calls OnHud and MakeHud on the sibling component for that mode, and clears Exit. Chapter
 * and event challenge clicks go through ClickChapter, which checks listing periods and stamina,
 * may show a dialog, and either stays on the menu or leaves through ExitScene. ExitScene fades
 * out, closes the header and footer and loads the next scene. Every mode reads the same
 * Data.EpisodeList entry, chosen by SelectScenarioNo.
 */
using UnityEngine;
using System.Collections;

public class StoryMain : MonoBehaviour
{
	/// <summary>
	/// Static, so the value outlives this component. When true, StartScene opens straight into the
	/// event whose id matches FromHomeEventId, and the back button from an event view then goes to
	/// Home.
	/// </summary>
	public static bool FromHomeEvent = false;
	/// <summary>
	/// Compared against each episode's Event.id. If nothing matches, the scene stays on the
	/// scenario list and only prints a message.
	/// </summary>
	public static string FromHomeEventId = string.Empty;		// FromHomeEvent == true

	public UIRoot UiRoot;
	public Transform Titles;
	public Transform TitleBanners;
	public GameObject RewardDialog;
	public GameObject EventRankingDetailBg;
	public GameObject BackButton;
	public Transform ScrollViewAnchors;
	public Transform[] AnchorObjs;
	/// <summary>
	/// Three values passed in order to CommonSceneChangeFade.StartMove by every in-scene
	/// transition, so the array needs at least three elements.
	/// </summary>
	public float[] SceneFadeTime;

	/// <summary>
	/// The numeric values double as child indexes of Titles in SetObjs, so this order must match
	/// the order of the title objects.
	/// </summary>
	public enum ModeT {
		ScenarioSelect = 0,		// サブシナリオ・カテゴリ選択中
		ChapterSelect = 1,		// サブシナリオ中チャプター選択中
		EventDetail = 2,		// イベントシナリオ中
		EventDifficulty = 3,	// イベント難易度選択中
		EventRanking = 4,		// イベントランキング表示中
		EventRankingDetail = 5	// イベントランキング詳細表示中
	};

	/// <summary>
	/// Chooses the scene that ExitScene loads. Back and GoHome both load the Home root, but Back
	/// falls back to loading Boot when no scene manager exists.
	/// </summary>
	private enum NextScene {
		Back = 0,
		GoAdv = 1,
		GoPazzle = 2,
		GoHome = 3,
		GoTitle = 4
	};

	[HideInInspector] public ModeT Mode;							// 現在のモード
	[HideInInspector] public StoryScenarioSelect ScenarioSelect;	// サブシナリオ・カテゴリ選択
	[HideInInspector] public StoryChapterSelect ChapterSelect;		// サブシナリオ中チャプター選択
	[HideInInspector] public StoryEventDetail EventDetail;			// イベント
	[HideInInspector] public StoryEventDifficulty EventDifficulty;	// イベント難易度
	[HideInInspector] public StoryEventRanking EventRanking;		// イベントランキング
	[HideInInspector] public StoryEventRankingDetail EventRankingDetail;	// イベントランキング詳細
	[HideInInspector] public StoryScenarioData Data;				// シナリオデータ

	/// <summary>
	/// Found once in Awake and possibly null; ExitScene and ClickChapter test it before loading
	/// scenes through it.
	/// </summary>
	private ss_SceneManager m_scene_mana;

	/// <summary>
	/// Used both as an index into Data.EpisodeList and as a sibling index in
	/// ScenarioSelect.BannerGrid, so the banners must be laid out in EpisodeList order.
	/// </summary>
	private int SelectScenarioNo;	// 選択中のシナリオ
	/// <summary>
	/// Sibling index of the tapped chapter button, used as an index into the episode's Chapter
	/// list. The ranking challenge button forces it to 0.
	/// </summary>
	private int SelectChapter;		// 選択中のチャプター
	private GameObject SelectScenarioBanner;	// 選択中のシナリオ

	/// <summary>
	/// Starts true, so taps are ignored until StartScene's fade-in ends. Each transition sets it at
	/// the start and clears it at the end; paths that leave the scene never clear it.
	/// </summary>
	private bool Exit = true;
	private CommonDialog.ButtonId SkipResult = CommonDialog.ButtonId.NONE;
	/// <summary>
	/// Reset to NONE before a stamina dialog opens; ClickChapter polls it until the dialog
	/// coroutine stores the pressed button.
	/// </summary>
	private CommonDialog.ButtonId BuyStamina = CommonDialog.ButtonId.NONE;

	void Awake()
	{
		// All mode components and the scenario data are expected on this same GameObject.
		ScenarioSelect = GetComponent<StoryScenarioSelect>();
		ChapterSelect = GetComponent<StoryChapterSelect>();
		EventDetail = GetComponent<StoryEventDetail>();
		EventDifficulty = GetComponent<StoryEventDifficulty>();
		EventRanking = GetComponent<StoryEventRanking>();
		EventRankingDetail = GetComponent<StoryEventRankingDetail>();
		Data = GetComponent<StoryScenarioData>();

		m_scene_mana = FindObjectOfType<ss_SceneManager>();

		// Anchors are converted in Awake, so the layout is adjusted before Start builds any HUD.
		SetScrollViewAnchor();
		SetAnchor();
	}

	void Start()
	{
		Resources.UnloadUnusedAssets();

		ss_uo.GetSound().PlayBgm("MENU", false);
		// Runs as a coroutine so the scene can wait for the fade-in before accepting input.
		StartCoroutine(StartScene());
	}

	/**
	 * シーン開始
	 */
	IEnumerator StartScene()
	{
		// ヘッダ、フッタ
		Header.Instance.Open();
		Footer.Instance.Open(true);

		// Data is initialised before the scenario list is built and before EpisodeList is searched
		// for the home event.
		Data.Init();
		ScenarioSelect.OnHud();
		ScenarioSelect.MakeHud();

		if (FromHomeEvent) {	// ホーム画面でイベントバナー経由
			// FindIndex returns -1 when no episode's Event.id equals FromHomeEventId.
			int idx = Data.EpisodeList.FindIndex(a => a.Event.id == FromHomeEventId);
			if (idx != -1) {
				SelectScenarioNo = idx;
				SelectScenarioBanner = ScenarioSelect.BannerGrid.GetChild(SelectScenarioNo).gameObject;
				// An active_flag of 1 opens the event detail with its rewards; any other value
				// shows the ranking instead.
				if (Data.EpisodeList[SelectScenarioNo].Event.active_flag == 1) {	// 開催中
					Mode = ModeT.EventDetail;
					EventDetail.OnHud();
					EventDetail.MakeHud(SelectScenarioNo);
					EventDetail.MakeReward(SelectScenarioNo);
				}
				else {		// 終了
					Mode = ModeT.EventRanking;
					EventRanking.OnHud();
					EventRanking.MakeHud(SelectScenarioNo);
				}
			}
			else {
				print("From HomeEventBanner EventId=" + FromHomeEventId + " Not Find!");
			}
		}

		// Exit is cleared only after the fade-in completes, so taps made during the fade do
		// nothing.
		ss_uo.FadeIn();
		while (ss_uo.IsFade()) {
			yield return null;
		}

		Exit = false;
	}

	/**
	 * ScrollViewの各画面でのアンカー位置をセットする
	 */
	private void SetScrollViewAnchor()
	{
		// Walks two levels: each child of ScrollViewAnchors is a scroll view, and each of its
		// children is an anchor. Only the y coordinate is converted through Common.CalcAnchorPos;
		// x and z are kept.
		for (int i=0; i<ScrollViewAnchors.childCount; i++) {
			Transform scrollview = ScrollViewAnchors.GetChild(i);
			for (int j=0; j<scrollview.childCount; j++) {
				Transform anchor = scrollview.GetChild(j);
				Vector3 pos = anchor.localPosition;
				pos.y = Common.CalcAnchorPos(UiRoot, pos.y);
				anchor.localPosition = pos;
			}
		}
	}

	/**
	 * ScrollView以外の中に配置したオブジェクトが新しいアンカー位置になるようにする
	 */
	private void SetAnchor()
	{
		for (int i=0; i<AnchorObjs.Length; i++) {
			Vector3 pos = AnchorObjs[i].localPosition;
			pos.y = Common.CalcAnchorPos(UiRoot, pos.y);
			AnchorObjs[i].localPosition = pos;
		}
	}

	/**
	 * モード毎のUIルート設定
	 */
	public void SetUiRoot(ModeT mode)
	{
		// Enables exactly one of the six mode components and disables the other five. A value
		// outside ModeT leaves them unchanged.
		switch (mode) {
		case ModeT.ScenarioSelect:
			ScenarioSelect.SetEnable(true);
			ChapterSelect.SetEnable(false);
			EventDetail.SetEnable(false);
			EventDifficulty.SetEnable(false);
			EventRanking.SetEnable(false);
			EventRankingDetail.SetEnable(false);
			break;
		case ModeT.ChapterSelect:
			ScenarioSelect.SetEnable(false);
			ChapterSelect.SetEnable(true);
			EventDetail.SetEnable(false);
			EventDifficulty.SetEnable(false);
			EventRanking.SetEnable(false);
			EventRankingDetail.SetEnable(false);
			break;
		case ModeT.EventDetail:
			ScenarioSelect.SetEnable(false);
			ChapterSelect.SetEnable(false);
			EventDetail.SetEnable(true);
			EventDifficulty.SetEnable(false);
			EventRanking.SetEnable(false);
			EventRankingDetail.SetEnable(false);
			break;
		case ModeT.EventDifficulty:
			ScenarioSelect.SetEnable(false);
			ChapterSelect.SetEnable(false);
			EventDetail.SetEnable(false);
			EventDifficulty.SetEnable(true);
			EventRanking.SetEnable(false);
			EventRankingDetail.SetEnable(false);
			break;
		case ModeT.EventRanking:
			ScenarioSelect.SetEnable(false);
			ChapterSelect.SetEnable(false);
			EventDetail.SetEnable(false);
			EventDifficulty.SetEnable(false);
			EventRanking.SetEnable(true);
			EventRankingDetail.SetEnable(false);
			break;
		case ModeT.EventRankingDetail:
			ScenarioSelect.SetEnable(false);
			ChapterSelect.SetEnable(false);
			EventDetail.SetEnable(false);
			EventDifficulty.SetEnable(false);
			EventRanking.SetEnable(false);
			EventRankingDetail.SetEnable(true);
			break;
		}
	}

	/// <summary>
	/// Hides every title, then shows the child at index (int)mode; for example, EventRanking (4)
	/// shows the fifth child. GetChild throws if Titles has fewer children than that.
	/// </summary>
	public void SetObjs(ModeT mode)
	{
		for (int i = 0; i < Titles.childCount; i++) {
			Titles.GetChild(i).gameObject.SetActive(false);
		}
		Titles.GetChild((int)mode).gameObject.SetActive(true);
		// The reward dialog is shown only while choosing difficulty. The ranking detail mode shows
		// its background and hides the back button.
		RewardDialog.SetActive(mode == ModeT.EventDifficulty ? true : false);
		EventRankingDetailBg.SetActive(mode == ModeT.EventRankingDetail ? true : false);
		BackButton.SetActive(mode != ModeT.EventRankingDetail ? true : false);
	}

	// 掲載期限までの時間
	public string GetLeftTime(string date)
	{
		// Reports the largest non-zero unit of the time left before date, measured against current
		// JST. For example, 1 day 5 hours gives "1日", 3 hours 20 minutes gives "3時間", and 14
		// minutes 30 seconds gives "15分". Once the date has passed the parts are negative, so 30
		// minutes past gives "-29分".
		string str = string.Empty;
		System.TimeSpan spn = sspackage.DateTimeHelper.ConvertStringDate(date) - sspackage.DateTimeHelper.JstNow();
		if (spn.Days == 0) {
			if (spn.Hours == 0) {
				str = (spn.Minutes + 1).ToString() + "分";	// +1:切捨て分対策
			}
			else {
				str = spn.Hours.ToString() + "時間";
			}
		}
		else {
			str = spn.Days.ToString() + "日";
		}
		return str;
	}

	void Update()
	{
		if (Exit) {
			return;
		}
	}

	/**
	 * シーン終了
	 * @param next_scene	遷移先
	 */
	IEnumerator ExitScene(NextScene next_scene)
	{
		// Set first so that no button works while the fade-out runs. It is never cleared, because
		// the scene is being left.
		Exit = true;

		ss_uo.Fade();
		while (ss_uo.IsFade()) {
			yield return null;
		}

		// The header and footer are closed only after the fade has fully finished.
		Header.Instance.Close();
		Footer.Instance.Close();

		switch (next_scene) {
		case NextScene.Back:
			// Uses Unity's object truth test, which is false when the manager is null or
			// destroyed.
			if (m_scene_mana) {
				m_scene_mana.LoadSceneRoot("Home");
			}
			else {
				UnityEngine.SceneManagement.SceneManager.LoadScene("Boot");
			}
			break;
		case NextScene.GoAdv:
			if (m_scene_mana) {
				m_scene_mana.LoadSceneNextAdd("PlayScenario");
			}
			break;
		case NextScene.GoPazzle:
			if (m_scene_mana) {
				m_scene_mana.LoadSceneNextAdd("PazzleEntrance");
			}
			break;
		case NextScene.GoHome:
			if (m_scene_mana) {
				m_scene_mana.LoadSceneRoot("Home");
			}
			break;
		case NextScene.GoTitle:
			if (m_scene_mana) {
				m_scene_mana.LoadSceneRoot("Title");
			}
			break;
		}
	}

	/**
	 * メニューに戻る動作
	 */
	void MoveByBackButton()
	{
		// Each mode returns to its parent screen. In ScenarioSelect the default branch leaves the
		// scene through NextScene.Back.
		ss_uo.GetSound().PlaySe("SE_CANCEL");
		switch (Mode) {
		case ModeT.ChapterSelect:				// サブシナリオ中チャプター選択中
			StartCoroutine(ChapterSelectToScenarioSelect());
			break;
		case ModeT.EventDetail:					// イベントシナリオ中
		case ModeT.EventRanking:				// イベントランキング表示中
			// Leaving an event view goes to Home when the screen was opened from the Home banner
			// or when the event has reached Close or later in its time range; otherwise it
			// returns to the scenario list.
			if (FromHomeEvent || (HomeEvent.GetEventTimeRange(Data.EpisodeList[SelectScenarioNo].Event) >= HomeEvent.TimeRangeT.Close)) {
				StartCoroutine(ExitScene(NextScene.GoHome));
			}
			else {
				StartCoroutine(EventDetailToScenarioSelect());
			}
			break;
		case ModeT.EventDifficulty:				// イベント難易度選択中
			// Backing out of difficulty selection returns to the event detail, not to the list.
			StartCoroutine(EventDifficultyToEventDetail());
			break;
		case ModeT.EventRankingDetail:			// イベントランキング詳細表示中
			StartCoroutine(EventRankingDetailToRanking());
			break;
		default:
			StartCoroutine(ExitScene(NextScene.Back));
			break;
		}
	}

	public void OnClickBackButton()
	{
		// Ignored while any transition or dialog coroutine holds Exit.
		if (!Exit) {
			MoveByBackButton();
		}
	}

	/**
	 * ScenarioSelect:サブシナリオ・カテゴリ選択ボタン
	 */
	public void OnClickScenarioButton(GameObject obj)
	{
		if (Exit) {
			return;
		}
		SelectScenarioBanner = obj;
		// The banner's position among its siblings becomes the scenario index.
		SelectScenarioNo = SelectScenarioBanner.transform.GetSiblingIndex();
		ss_uo.GetSound().PlaySe("SE_OK");
		StartCoroutine(ClickScenario());
	}
	IEnumerator ClickScenario()
	{
		// Exit and the banner colliders are turned off before the 0.2 s pause, so a second tap
		// cannot start another transition.
		Exit = true;

		ScenarioSelect.SetColliderEnable(false);
		yield return new WaitForSeconds(0.2f);

		// 掲載期限終了「またきてね」
		if (Data.EpisodeList[SelectScenarioNo].Category == 2) {
			net.MasterStage stage = Data.EpisodeList[SelectScenarioNo].Chapter[0].Stage;
			if (HomeEvent.GetWeeklyQuest(stage) == HomeEvent.WeeklyQuestT.NoMatch) {
				StartCoroutine(WeeklyQuestGoHome());
				yield break;
			}
			if (HomeEvent.GetSubScenario(stage) == HomeEvent.SubScenarioT.Close) {
				StartCoroutine(SubScenarioGoHome());
				yield break;
			}
		}

		// The HUD is swapped only once the fade reports IsCenterStop, i.e. at the midpoint of the
		// transition.
		CommonSceneChangeFade.Instance.StartMove(SceneFadeTime[0], SceneFadeTime[1], SceneFadeTime[2]);
		while (!CommonSceneChangeFade.Instance.IsCenterStop) {
			yield return null;
		}

		// Category 3 entries are events and follow the same active_flag split as StartScene. Every
		// other category opens chapter selection for the tapped banner.
		if (Data.EpisodeList[SelectScenarioNo].Category == 3) {
			if (Data.EpisodeList[SelectScenarioNo].Event.active_flag == 1) {
				Mode = ModeT.EventDetail;
				EventDetail.OnHud();
				EventDetail.MakeHud(SelectScenarioNo);
				EventDetail.MakeReward(SelectScenarioNo);
			}
			else {
				Mode = ModeT.EventRanking;
				EventRanking.OnHud();
				EventRanking.MakeHud(SelectScenarioNo);
			}
		}
		else {
			Mode = ModeT.ChapterSelect;
			ChapterSelect.OnHud();
			ChapterSelect.MakeHud(SelectScenarioNo, SelectScenarioBanner);
			ChapterSelect.SetColliderEnable(true);
		}
		
		Exit = false;
	}

	/**
	 * ChapterSelect:チャプター選択ボタン
	 */
	public void OnClickChapterButton(GameObject obj)
	{
		if (Exit) {
			return;
		}
		SelectChapter = obj.transform.GetSiblingIndex();
		print("OnClickChapterButton() Chapter=" + SelectChapter);
		ss_uo.GetSound().PlaySe("SE_OK");
		StartCoroutine(ClickChapter());
	}
	/// <summary>
	/// Shared by chapter buttons and the event ranking challenge. The checks run in this order:
	/// event period, weekly quest or sub scenario period, stamina capacity, current stamina, and
	/// only then the puzzle start.
	/// </summary>
	IEnumerator ClickChapter()
	{
		Exit = true;

		// Only chapter selection has colliders to lock; the event modes rely on Exit alone.
		if (Mode == ModeT.ChapterSelect) {
			ChapterSelect.SetColliderEnable(false);
		}
		yield return new WaitForSeconds(0.2f);

		net.MasterStage stage = Data.EpisodeList[SelectScenarioNo].Chapter[SelectChapter].Stage;

		// 掲載期限終了「またきてね」
		if (Mode == ModeT.EventDifficulty || Mode == ModeT.EventRanking) {
			if (HomeEvent.GetEventTimeRange(Data.EpisodeList[SelectScenarioNo].Event) >= HomeEvent.TimeRangeT.Close) {
				StartCoroutine(GoTitle());
				yield break;
			}
		}

		// 週替わりクエスト
		if (stage.category == 2) {
			if (HomeEvent.GetWeeklyQuest(stage) == HomeEvent.WeeklyQuestT.NoMatch) {
				StartCoroutine(WeeklyQuestGoHome());
				yield break;
			}
			if (HomeEvent.GetSubScenario(stage) == HomeEvent.SubScenarioT.Close) {
				StartCoroutine(SubScenarioGoHome());
				yield break;
			}
		}

		// Starts from current stamina and adds StaminaMax only when current stamina is below it.
		// Stamina 30 with max 100 gives 130; stamina 120 with max 100 stays 120. If even this is
		// below the stage cost, buying cannot help.
		int stamina_max = UserPrefs.Instance.User.Resource.stamina;
		if (stamina_max < UserPrefs.Instance.User.StaminaMax) {
			stamina_max += UserPrefs.Instance.User.StaminaMax;
		}

		// スタミナ最大値が消費スタミナに満たない場合
		if (stamina_max < stage.stamina)
		{
			// スタミナ購入ダイアログ表示
			BuyStamina = CommonDialog.ButtonId.NONE;
			// After the information dialog, colliders and Exit are restored and the stage is not
			// started.
			StartCoroutine(ExecBuyStaminaForceDialog());
			while (BuyStamina == CommonDialog.ButtonId.NONE) {
				yield return null;
			}
			if (Mode == ModeT.ChapterSelect) {
				ChapterSelect.SetColliderEnable(true);
			}
			Exit = false;
			yield break;
		}

		// スタミナが足りない場合
		if (UserPrefs.Instance.User.Resource.stamina < stage.stamina)
		{
			// スタミナ購入ダイアログ表示
			BuyStamina = CommonDialog.ButtonId.NONE;
			// Pressing YES loads Shop directly, without ExitScene's fade or header and footer
			// close. Any other button returns to the menu with input enabled again.
			StartCoroutine(ExecBuyStaminaDialog());
			while (BuyStamina == CommonDialog.ButtonId.NONE) {
				yield return null;
			}
			if (BuyStamina == CommonDialog.ButtonId.YES) {
				// 店に行く
				if (m_scene_mana) {
					m_scene_mana.LoadSceneRoot("Shop");
				}
				else {
					UnityEngine.SceneManagement.SceneManager.LoadScene("Shop");
				}
				yield break;
			}
			else {
				if (Mode == ModeT.ChapterSelect) {
					ChapterSelect.SetColliderEnable(true);
				}
				Exit = false;
			}
			yield break;
		}

		// PazzleEntrance に渡すステージデータをセット
		if (m_scene_mana) {
			if (Logined.Instance.IsLogined) {
				PazzleEntrance.StoryId = Data.EpisodeList[SelectScenarioNo].Chapter[SelectChapter].Stage.id;
			}
			else {
				// 未ログイン　【ダミー】
				PazzleEntrance.StoryId = "stg_01_01" + (SelectChapter + 1).ToString("d02");
			}
			print("GoPazzle:stage=" + PazzleEntrance.StoryId);
			StartCoroutine(ExitScene(NextScene.GoPazzle));
		}
	}

	/**
	 * パズルをスキップするかの確認ダイアログ
	 */
	IEnumerator ExecStorySkipDialog()
	{
		// Two-button confirmation that closes on press. After waiting for it to close, it stores
		// the pressed button in SkipResult.
		CommonDialog.Info dialog = new CommonDialog.Info();
		dialog.Title.Sentence = WebMasterData.Instance.GetMessage(157);	// ストーリースキップ
		dialog.Body.Sentence = WebMasterData.Instance.GetMessage(158);	// ストーリーをスキップすると獲得経験値が0になります。スキップしますか？
		dialog.Buttons = new CommonDialog.ButtonId[] { CommonDialog.ButtonId.NO, CommonDialog.ButtonId.YES };
		dialog.ButtonPushAutoClose = true;
		CommonDialog.Instance.Open(dialog);
		while (CommonDialog.Instance.IsOpen()) {
			yield return null;
		}
		SkipResult = CommonDialog.Instance.GetPushButton();
	}

	/**
	 * スタミナが足りない旨を知らせるダイアログ
	 */
	IEnumerator ExecBuyStaminaDialog()
	{
		int stamina_cost = Data.EpisodeList[SelectScenarioNo].Chapter[SelectChapter].Stage.stamina;
		int stamina_val = UserPrefs.Instance.User.Resource.stamina;
		CommonDialog.Info dialog = new CommonDialog.Info();
		dialog.Title.Sentence = WebMasterData.Instance.GetMessage(159);	// スタミナ不足
		string str = WebMasterData.Instance.GetMessage(160);			// ×××スタミナが必要です。\n現在のスタミナは○○○です。\nスタミナ購入しますか？
		// The message's {0} and {1} placeholders are replaced by plain string substitution with
		// the stage cost and the current stamina.
		str = str.Replace("{0}", stamina_cost.ToString());
		str = str.Replace("{1}", stamina_val.ToString());
		dialog.Body.Sentence = str;
		dialog.Buttons = new CommonDialog.ButtonId[] { CommonDialog.ButtonId.NO, CommonDialog.ButtonId.YES };
		dialog.ButtonPushAutoClose = true;
		CommonDialog.Instance.Open(dialog);
		while (CommonDialog.Instance.IsOpen()) {
			yield return null;
		}
		BuyStamina = CommonDialog.Instance.GetPushButton();
	}

	/// <summary>
	/// Same stamina text without the purchase question, and no Buttons are assigned, because buying
	/// cannot meet the cost.
	/// </summary>
	IEnumerator ExecBuyStaminaForceDialog()
	{
		int stamina_cost = Data.EpisodeList[SelectScenarioNo].Chapter[SelectChapter].Stage.stamina;
		int stamina_val = UserPrefs.Instance.User.Resource.stamina;
		CommonDialog.Info dialog = new CommonDialog.Info();
		dialog.Title.Sentence = WebMasterData.Instance.GetMessage(159);	// スタミナ不足
		string str = WebMasterData.Instance.GetMessage(177);			// ×××スタミナが必要です。\n現在のスタミナは○○○です。
		str = str.Replace("{0}", stamina_cost.ToString());
		str = str.Replace("{1}", stamina_val.ToString());
		dialog.Body.Sentence = str;
		dialog.ButtonPushAutoClose = true;
		CommonDialog.Instance.Open(dialog);
		while (CommonDialog.Instance.IsOpen()) {
			yield return null;
		}
		BuyStamina = CommonDialog.Instance.GetPushButton();
	}

	/**
	 * 「またきてね」
	 */
	IEnumerator GoTitle()
	{
		// Sets Exit again because ClickChapter and ClickEventDetailChallenge both start it. Exit
		// stays set through ExitScene.
		Exit = true;
		CommonDialog.Info dialog = new CommonDialog.Info();
		dialog.Title.Sentence = WebMasterData.Instance.GetMessage(161);	// またきてね
		dialog.Body.Sentence = WebMasterData.Instance.GetMessage(162);	// 残念ながら、あなたがアクセスしようとしたページの
																		// 掲載期限が切れました。\nまたの機会をお待ちしております。
		dialog.ButtonPushAutoClose = true;
		CommonDialog.Instance.Open(dialog);
		while (CommonDialog.Instance.IsOpen()) {
			yield return null;
		}
		StartCoroutine(ExitScene(NextScene.GoTitle));
	}

	/**
	 * 週替わりクエスト、またきてね
	 */
	IEnumerator WeeklyQuestGoHome()
	{
		// Shows the expiry dialog, waits for it to close, then leaves for Home with input still
		// blocked.
		Exit = true;
		CommonDialog.Info dialog = new CommonDialog.Info();
		dialog.Title.Sentence = WebMasterData.Instance.GetMessage(163);	// またきてね
		dialog.Body.Sentence = WebMasterData.Instance.GetMessage(164);	// 残念ながら、週がわりクエストの掲載期限が切れました。
		dialog.ButtonPushAutoClose = true;
		CommonDialog.Instance.Open(dialog);
		while (CommonDialog.Instance.IsOpen()) {
			yield return null;
		}
		StartCoroutine(ExitScene(NextScene.GoHome));
	}

	/**
	 * サブシナリオ、またきてね
	 */
	IEnumerator SubScenarioGoHome()
	{
		// Same flow as WeeklyQuestGoHome, with the sub scenario expiry message.
		Exit = true;
		CommonDialog.Info dialog = new CommonDialog.Info();
		dialog.Title.Sentence = WebMasterData.Instance.GetMessage(165);	// またきてね
		dialog.Body.Sentence = WebMasterData.Instance.GetMessage(166);	// 残念ながら、シナリオの掲載期限が切れました。
		dialog.ButtonPushAutoClose = true;
		CommonDialog.Instance.Open(dialog);
		while (CommonDialog.Instance.IsOpen()) {
			yield return null;
		}
		StartCoroutine(ExitScene(NextScene.GoHome));
	}

	/**
	 * EventDetail:挑戦ボタン
	 */
	public void OnClickEventDetailChallenge()
	{
		if (!Exit) {
			ss_uo.GetSound().PlaySe("SE_OK");
			StartCoroutine(ClickEventDetailChallenge());
		}
	}
	/// <summary>
	/// Rechecks the event period after the pause, since the event may have closed while the detail
	/// was open. On expiry it goes to Title instead of opening difficulty selection.
	/// </summary>
	IEnumerator ClickEventDetailChallenge()
	{
		Exit = true;

		yield return new WaitForSeconds(0.2f);

		// 掲載期限終了「またきてね」
		if (HomeEvent.GetEventTimeRange(Data.EpisodeList[SelectScenarioNo].Event) >= HomeEvent.TimeRangeT.Close) {
			StartCoroutine(GoTitle());
			yield break;
		}

		CommonSceneChangeFade.Instance.StartMove(SceneFadeTime[0], SceneFadeTime[1], SceneFadeTime[2]);
		while (!CommonSceneChangeFade.Instance.IsCenterStop) {
			yield return null;
		}

		Mode = ModeT.EventDifficulty;
		EventDifficulty.OnHud();
		EventDifficulty.MakeHud(SelectScenarioNo, SelectScenarioBanner);

		Exit = false;
	}

	/**
	 * EventRanking:挑戦ボタン
	 */
	public void OnClickEventRankingChallenge()
	{
		if (!Exit) {
			// The ranking view has no chapter list, so the first chapter is always played.
			// ClickChapter runs with Mode still EventRanking, which makes its event period check
			// apply.
			SelectChapter = 0;
			ss_uo.GetSound().PlaySe("SE_OK");
			StartCoroutine(ClickChapter());
		}
	}

	/**
	 * EventRanking:ランキング詳細ボタン
	 */
	public void OnClickEventRankingDetail()
	{
		if (!Exit) {
			ss_uo.GetSound().PlaySe("SE_TAP");
			StartCoroutine(ClickEventRankingDetail());
		}
	}
	/// <summary>
	/// Same delay-then-fade pattern as the other transitions, ending in the ranking detail for the
	/// currently selected scenario.
	/// </summary>
	IEnumerator ClickEventRankingDetail()
	{
		Exit = true;

		yield return new WaitForSeconds(0.2f);

		CommonSceneChangeFade.Instance.StartMove(SceneFadeTime[0], SceneFadeTime[1], SceneFadeTime[2]);
		while (!CommonSceneChangeFade.Instance.IsCenterStop) {
			yield return null;
		}

		Mode = ModeT.EventRankingDetail;
		EventRankingDetail.OnHud();
		EventRankingDetail.MakeHud(SelectScenarioNo);

		Exit = false;
	}

	/**
	 * EventRankingDetail:閉じるボタン
	 */
	public void OnClickRankingDetailCloseButton()
	{
		// The close button reuses the back-button logic, which in EventRankingDetail mode plays
		// SE_CANCEL and returns to the ranking. The back button below plays SE_OK instead.
		if (!Exit) {
			MoveByBackButton();
		}
	}

	/**
	 * EventRankingDetail:戻るボタン
	 */
	public void OnClickRankingDetailBackButton()
	{
		if (!Exit) {
			ss_uo.GetSound().PlaySe("SE_OK");
			StartCoroutine(EventRankingDetailToRanking());
		}
	}

	/**
	 * ChapterSelect -> ScenarioSelect
	 */
	IEnumerator ChapterSelectToScenarioSelect()
	{
		// Chapter colliders are disabled first. Data.Init runs again before the scenario list is
		// rebuilt, so the list is built from freshly initialised data.
		Exit = true;
		ChapterSelect.SetColliderEnable(false);
		yield return new WaitForSeconds(0.2f);

		CommonSceneChangeFade.Instance.StartMove(SceneFadeTime[0], SceneFadeTime[1], SceneFadeTime[2]);
		while (!CommonSceneChangeFade.Instance.IsCenterStop) {
			yield return null;
		}

		Data.Init();
		Mode = ModeT.ScenarioSelect;
		ScenarioSelect.OnHud();
		ScenarioSelect.MakeHud();
		ScenarioSelect.SetColliderEnable(true);

		Exit = false;
	}

	/**
	 * EventDetail		-> ScenarioSelect
	 * EventRanking		-> ScenarioSelect
	 */
	IEnumerator EventDetailToScenarioSelect()
	{
		// Used for both EventDetail and EventRanking; these modes have no colliders to lock, so
		// only Exit blocks input.
		Exit = true;
		yield return new WaitForSeconds(0.2f);

		CommonSceneChangeFade.Instance.StartMove(SceneFadeTime[0], SceneFadeTime[1], SceneFadeTime[2]);
		while (!CommonSceneChangeFade.Instance.IsCenterStop) {
			yield return null;
		}

		Data.Init();
		Mode = ModeT.ScenarioSelect;
		ScenarioSelect.OnHud();
		ScenarioSelect.MakeHud();
		ScenarioSelect.SetColliderEnable(true);

		Exit = false;
	}

	/**
	 * EventDifficulty	-> EventDetail
	 */
	IEnumerator EventDifficultyToEventDetail()
	{
		Exit = true;
		yield return new WaitForSeconds(0.2f);

		CommonSceneChangeFade.Instance.StartMove(SceneFadeTime[0], SceneFadeTime[1], SceneFadeTime[2]);
		while (!CommonSceneChangeFade.Instance.IsCenterStop) {
			yield return null;
		}

		// Rebuilds the detail HUD but does not call MakeReward, unlike the entry paths into
		// EventDetail.
		Mode = ModeT.EventDetail;
		EventDetail.OnHud();
		EventDetail.MakeHud(SelectScenarioNo);

		Exit = false;
	}

	/**
	 * EventRankingDetail -> EventRanking
	 */
	IEnumerator EventRankingDetailToRanking()
	{
		Exit = true;
		yield return new WaitForSeconds(0.2f);

		CommonSceneChangeFade.Instance.StartMove(SceneFadeTime[0], SceneFadeTime[1], SceneFadeTime[2]);
		while (!CommonSceneChangeFade.Instance.IsCenterStop) {
			yield return null;
		}

		// Returns to the ranking of the same SelectScenarioNo; the detail background and back
		// button switch back only when SetObjs is called for the new mode.
		Mode = ModeT.EventRanking;
		EventRanking.OnHud();
		EventRanking.MakeHud(SelectScenarioNo);

		Exit = false;
	}
}
