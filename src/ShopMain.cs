/*
 * Runs the shop screen and switches between its sub-screens, which are sibling components on the
 * same GameObject and are fetched in Awake. Mode records the current sub-screen. SetUiRoot,
 * SetTitle, SetOtherObj and SetBg decide which root, title child, extra object and background show
 * for a mode, and OnHud applies them for the top menu. Button handlers are ignored while Touched
 * is true; each starts a coroutine that sets Touched, waits 0.2 seconds, and then either changes
 * Mode and calls the target's OnHud or shows a dialog. Leaving the scene fades out and loads Home.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class ShopMain : MonoBehaviour
{
	/// <summary>
	/// SetBg gives every value from BuyCard onward except the three legal-page modes the dialog
	/// background; those three leave both backgrounds as they were.
	/// </summary>
	public enum ModeT
	{
		TopMenu,
		BuyStone,
		BuyCard,
		Settlement,			// 資金決済法
		Specified,			// 特定商取引に関する法律
		UserPolicy,			// 利用規約

		BuyStoneConfirm,	// 石購入の確認ダイアログ
		BuyCardResult,		// カード購入の結果ダイアログ
		BuyShortage,		// 購入石不足ダイアログ
		BuyCancel,			// バイキャンセル待機中のダイアログ
		AgeVerification,	// 年齢認証ダイアログ
		BuyStamina,			// スタミナ購入
		BuyStaminaResult,	// スタミナ購入完了
	}
	[HideInInspector]
	public ModeT Mode = ModeT.TopMenu;
	private enum NextScene {
		Back,
	}

    public GameObject ModeTopMenuRoot;
	public Transform TitleObjs;
	public GameObject OtherObj;
	public GameObject BackButton;
	public GameObject ShopBg;
	public GameObject DialogBg;

	public Transform[] AnchorObj;

	public UILabel FreeStoneValue;
	public UILabel BuyStoneValue;

	/// <summary>
	/// The first three entries go, in order, to CommonSceneChangeFade.StartMove; with fewer than
	/// three entries a BuyStone transition throws.
	/// </summary>
	public float[] SceneFadeTime;

	[HideInInspector]
	public ShopMain TopMenu;
	[HideInInspector]
	public ShopBuyStone BuyStone;
	[HideInInspector]
	public ShopBuyCard BuyCard;
	[HideInInspector]
	public ShopBuyStoneConfirm StoneConfirm;
	[HideInInspector]
	public ShopBuyCardResult CardResult;
	[HideInInspector]
	public ShopBuyCardShortage CardShortage;
	[HideInInspector]
	public ShopBuyCancel BuyCancel;
	[HideInInspector]
	public ShopWebView WebView;
	[HideInInspector]
	public ShopAgeVerification AgeVerification;
	[HideInInspector]
	public ShopBuyStamina BuyStamina;
	[HideInInspector]
	public ShopBuyStaminaResult StaminaResult;

	[HideInInspector]
	public ShopData Data;

	private ss_SceneManager	m_scene_mana;

	/// <summary>
	/// Starts true so presses are ignored until StartScene's fade-in has finished.
	/// </summary>
	private bool	Touched = true;

	//=========================================================================
	private void  Awake()
	{
		TopMenu = GetComponent<ShopMain>();
		BuyStone = GetComponent<ShopBuyStone>();
		BuyCard = GetComponent<ShopBuyCard>();
		StoneConfirm = GetComponent<ShopBuyStoneConfirm>();
		CardResult = GetComponent<ShopBuyCardResult>();
		CardShortage = GetComponent<ShopBuyCardShortage>();
		BuyCancel = GetComponent<ShopBuyCancel>();
		WebView = GetComponent<ShopWebView>();
		AgeVerification = GetComponent<ShopAgeVerification>();
		BuyStamina = GetComponent<ShopBuyStamina>();
		StaminaResult = GetComponent<ShopBuyStaminaResult>();

		// Data.Init runs in Start before OnHud, whose MakeHud reads Data.User for the jewel
		// labels.
		Data = new ShopData();

		// Null when the scene has no ss_SceneManager; ExitScene then falls back to
		// SceneManager.LoadScene.
		m_scene_mana = FindObjectOfType<ss_SceneManager>();

		SetAnchorObj();
	}

	private void Start()
	{
		Resources.UnloadUnusedAssets();

		ss_uo.GetSound().PlayBgm("MENU");

		// unitywebviewの初期化
		WebView.Init();

		Header.Instance.Open();
		Footer.Instance.Open(true);
		// Header and footer buttons stay disabled until StartScene's fade-in completes.
		Header.Instance.SetButtonEnable(false);
		Footer.Instance.SetButtonEnable(false);

		Data.Init();
		BuyStone.MakeHud();

		// SOOMLAの初期化
		BuyStone.SoomlaInit();

		OnHud();
		Touched = true;

		// 画面開始
		StartCoroutine(StartScene());
	}

	private IEnumerator StartScene()
	{
		ss_uo.FadeIn();
		// Polls once per frame until the fade ends, then unlocks header, footer and shop buttons
		// together.
		while (ss_uo.IsFade()) {
			yield return null;
		}

		Header.Instance.SetButtonEnable(true);
		Footer.Instance.SetButtonEnable(true);

		Touched = false;
	}
	
	private void SetAnchorObj()
	{
		// Only the y of each anchor is recomputed through Common.CalcAnchorPos with the top menu's
		// UIRoot; x and z keep their scene values.
		UIRoot ui_root = ModeTopMenuRoot.GetComponent<UIRoot>();
		for (int i = 0; i < AnchorObj.Length; i++) {
			Vector3 position = AnchorObj[i].localPosition;
			position.y = Common.CalcAnchorPos(ui_root, position.y);
			AnchorObj[i].localPosition = position;
		}
	}

	private void  Update()
	{
		if (!Touched) {
		}
	}

	private void MoveBack()
	{
		ss_uo.GetSound().PlaySe("SE_CANCEL");
		StartCoroutine(ExitScene(NextScene.Back));
	}

	private IEnumerator ExitScene(NextScene next_scene)
	{
		// Input and the header and footer buttons are locked before the fade starts, so no second
		// transition can begin. Header and footer close only after the fade ends, just before the
		// scene load.
		Touched = true;
		Header.Instance.SetButtonEnable(false);
		Footer.Instance.SetButtonEnable(false);

		ss_uo.Fade();
		while (ss_uo.IsFade()) {
			yield return null;
		}

		Header.Instance.Close();
		Footer.Instance.Close();

		switch (next_scene) {
		case NextScene.Back:
			if (m_scene_mana != null) {
				m_scene_mana.LoadSceneRoot("Home");				// 拠点へ
			} else {
				SceneManager.LoadScene("Home");					// 拠点へ
			}
			break;
		}
	}

	/// <summary>
	/// Shows the top menu: the top root, title child 0 with the back button, the extra object
	/// hidden, the shop background, and refreshed jewel labels; then clears Touched. It does not
	/// set Mode, so callers set it themselves.
	/// </summary>
	public void OnHud()
	{
		SetUiRoot(ModeT.TopMenu);
		SetTitle(ShopMain.ModeT.TopMenu);
		SetOtherObj(ModeT.TopMenu);
		SetBg(ShopMain.ModeT.TopMenu);
		MakeHud();

		Header.Instance.Open();
		Footer.Instance.Open(true);

		Touched = false;
	}

	private void MakeHud()
	{
		// Both labels show the jewel counts from Data.User as plain integers.
		FreeStoneValue.text = Data.User.FreeJewel.ToString();
		BuyStoneValue.text = Data.User.PayJewel.ToString();
	}

	public void SetUiRoot(ModeT mode)
	{
		// All eleven roots are hidden first. The switch covers every ModeT value, so afterwards
		// only the chosen mode's root has been re-enabled; the three legal-page modes share the
		// WebView root.
		TopMenu.SetActive(false);
		BuyStone.SetActive(false);
		BuyCard.SetActive(false);
		StoneConfirm.SetActive(false);
		CardResult.SetActive(false);
		CardShortage.SetActive(false);
		BuyCancel.SetActive(false);
		AgeVerification.SetActive(false);
		BuyStamina.SetActive(false);
		StaminaResult.SetActive(false);
		WebView.SetActive(false);

		switch (mode) {
		case ModeT.TopMenu:
			TopMenu.SetActive(true);
			break;
		case ModeT.BuyStone:
			BuyStone.SetActive(true);
			break;
		case ModeT.BuyCard:
			BuyCard.SetActive(true);
			break;
		case ModeT.Settlement:
			WebView.SetActive(true);
			break;
		case ModeT.Specified:
			WebView.SetActive(true);
			break;
		case ModeT.UserPolicy:
			WebView.SetActive(true);
			break;
		case ModeT.BuyStoneConfirm:
			StoneConfirm.SetActive(true);
			break;
		case ModeT.BuyCardResult:
			CardResult.SetActive(true);
			break;
		case ModeT.BuyShortage:
			CardShortage.SetActive(true);
			break;
		case ModeT.BuyCancel:
			BuyCancel.SetActive(true);
			break;
		case ModeT.AgeVerification:
			AgeVerification.SetActive(true);
			break;
		case ModeT.BuyStamina:
			BuyStamina.SetActive(true);
			break;
		case ModeT.BuyStaminaResult:
			StaminaResult.SetActive(true);
			break;
		}
	}
	public void SetTitle(ModeT mode)
	{
		// Every title child is hidden first; only TopMenu (child 0) and BuyStone (child 1) show
		// one. Any other mode shows no title and hides the back button.
		for (int i = 0; i < TitleObjs.childCount; i++) {
			Transform child = TitleObjs.GetChild(i);
			child.gameObject.SetActive(false);
		}
		int child_no = -1;	// タイトルを表示しない場合は-1
		switch (mode) {
		case ModeT.TopMenu:
			child_no = 0;
			break;
		case ModeT.BuyStone:
			child_no = 1;
			break;
		}

		if (child_no != -1) {
			Transform child = TitleObjs.GetChild(child_no);
			child.gameObject.SetActive(true);
			BackButton.SetActive(true);
		} else {
			BackButton.SetActive(false);
		}
	}

	public void SetOtherObj(ModeT mode)
	{
		bool active = false;
		// OtherObj is shown only for BuyStone.
		if (mode == ModeT.BuyStone) {
			active = true;
		}

		OtherObj.SetActive(active);
	}

	public void SetBg(ModeT mode)
	{
		switch (mode) {
		case ModeT.TopMenu:
		case ModeT.BuyStone:
			ShopBg.SetActive(true);
			DialogBg.SetActive(false);
			break;
		case ModeT.BuyCard:
		case ModeT.BuyStoneConfirm:			// ダイアログでOK
		case ModeT.BuyCardResult:			// ダイアログでOK
		case ModeT.BuyShortage:				// ダイアログでOK
		case ModeT.BuyCancel:				// ダイアログでOK
		case ModeT.AgeVerification:			// ダイアログでOK
		case ModeT.BuyStamina:				// ダイアログでOK
		case ModeT.BuyStaminaResult:		// ダイアログでOK
				ShopBg.SetActive(false);
				DialogBg.SetActive(true);
			break;
		case ModeT.Settlement:	// 外部サイトなので背景表示しない
		case ModeT.Specified:	// 外部サイトなので背景表示しない
		case ModeT.UserPolicy:	// 外部サイトなので背景表示しない
			break;
		}
    }

	public void SetActive(bool active)
	{
		ModeTopMenuRoot.SetActive(active);
	}

	public void OnClickBackButton()
	{
		// Only TopMenu and BuyStone react. In BuyStone the press is also ignored while
		// BuyStone.Touched is set, and StopAllCoroutines cancels any pending transition on this
		// component before the return starts.
		if (!Touched) {
			switch (Mode) {
			case ModeT.TopMenu:
				MoveBack();		// シーン移動
				break;
			case ModeT.BuyStone:
				if (!BuyStone.Touched) {
					ss_uo.GetSound().PlaySe("SE_CANCEL");
					StopAllCoroutines();
					StartCoroutine(MoveBuyStoneToMain());
				}
				break;
			}
		}
	}

	private IEnumerator MoveBuyStoneToMain()
	{
		Touched = true;
		yield return new WaitForSeconds(0.2f);

		// Mode and the HUD are swapped only once the fade reports IsCenterStop, so the change
		// happens at the fade's midpoint.
		CommonSceneChangeFade.Instance.StartMove(SceneFadeTime[0], SceneFadeTime[1], SceneFadeTime[2]);
		while (!CommonSceneChangeFade.Instance.IsCenterStop) {
			yield return null;
		}

		Mode = ModeT.TopMenu;
		OnHud();

		Touched = false;
	}

	public void OnClickBuyStone()
	{
		if (!Touched) {
			ss_uo.GetSound().PlaySe("SE_OK");
			StopAllCoroutines();
			StartCoroutine(ClickBuyStone());
		}
	}

	private IEnumerator ClickBuyStone()
	{
		Touched = true;
		yield return new WaitForSeconds(0.2f);

		// Same transition as MoveBuyStoneToMain, but it ends on the BuyStone screen through
		// BuyStone.OnHud.
		CommonSceneChangeFade.Instance.StartMove(SceneFadeTime[0], SceneFadeTime[1], SceneFadeTime[2]);
		while (!CommonSceneChangeFade.Instance.IsCenterStop) {
			yield return null;
		}

		Mode = ModeT.BuyStone;
		BuyStone.OnHud();

		Touched = false;
	}

	public void OnClickBuyCard()
	{
		if (!Touched) {
			ss_uo.GetSound().PlaySe("SE_OK");
			StopAllCoroutines();
			StartCoroutine(ClickBuyCard());
		}
	}

	private IEnumerator ClickBuyCard()
	{
		Touched = true;
		yield return new WaitForSeconds(0.2f);

		// BOX上限
		int box_max = 200;
		// The box limit stays 200 unless the user is logged in and the master config has a
		// box_size_max entry.
		if (Logined.Instance.IsLogined) {
			net.ResponseMasterGetList master = WebMasterData.Instance.Master;
			if (master != null && master.masterGameConfig != null) {
				net.MasterGameConfig box = master.masterGameConfig.Find(a => a.name == "box_size_max");
				if (box != null) {
					box_max = int.Parse(box.value);
				}
			}
		}

		// The purchase count is added to the current box size before comparing. For example,
		// boxSize 195 plus BuyCard 10 gives 205, which is over 200, so the full-box dialog shows
		// and Mode stays TopMenu.
		if (UserPrefs.Instance.User.Profile.boxSize + Data.Card.BuyCard > box_max) {
			CommonDialog.Info dialog = new CommonDialog.Info();
			dialog.Title.Sentence = WebMasterData.Instance.GetMessage(99);		// "カードをこれ以上所持できません"
			dialog.Body.Sentence = WebMasterData.Instance.GetMessage(100);		// "カードを整理できたら再度、お試しください"
			// With ButtonPushAutoClose set, this coroutine never calls Close; it only waits for
			// IsOpen to turn false.
			dialog.ButtonPushAutoClose = true;
			CommonDialog.Instance.Open(dialog);
			while (CommonDialog.Instance.IsOpen()) {
				yield return null;
			}
			Touched = false;
		} else {
			Mode = ModeT.BuyCard;
			BuyCard.OnHud();

			Touched = false;
		}
	}

	// スタミナ購入
	public void OnClickBuyStamina()
	{
		if (!Touched) {
			ss_uo.GetSound().PlaySe("SE_OK");
			StopAllCoroutines();
			StartCoroutine(ClickBuyStamina());
		}
	}

	private IEnumerator ClickBuyStamina()
	{
		Touched = true;
		yield return new WaitForSeconds(0.2f);

		// The purchase is refused when NowValue is at or above LimitValue; for example 50 of 50
		// shows the full-stamina dialog.
		if (Data.Stamina.NowValue >= Data.Stamina.LimitValue) {
			CommonDialog.Info dialog = new CommonDialog.Info();
			dialog.Title.Sentence = WebMasterData.Instance.GetMessage(78);		// スタミナが一杯
			dialog.Body.Sentence = WebMasterData.Instance.GetMessage(79);		// スタミナが一杯では購入できません
			CommonDialog.Instance.Open(dialog);
			CommonDialog.ButtonId button_id = CommonDialog.ButtonId.NONE;
			// GetPushButton is checked before each yield, so the loop leaves on the first frame a
			// button is reported.
			while (button_id == CommonDialog.ButtonId.NONE) {
				button_id = CommonDialog.Instance.GetPushButton();
				yield return null;
			}
			CommonDialog.Instance.Close();			// DialogCloseはしてくれないので注意
			while (CommonDialog.Instance.IsOpen()) {
				yield return null;
			}
			Touched = false;
		} else {
			Mode = ModeT.BuyStamina;
			BuyStamina.OnHud();

			Touched = false;
		}
	}
}
