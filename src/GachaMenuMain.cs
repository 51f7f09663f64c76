/*
 * Drives the gacha menu scene. At startup it sets up the web view, header, footer and data, builds
 * one banner per pay and free list entry, shows the HUD for the current Mode, and fades in before
 * it accepts taps. Mode and the panel that is passed in decide which sibling panel (card-over,
 * confirm, shortage or web view) is visible, through SetUiRoot, SetObjs and SetBg. The other
 * panels call these same methods to switch themselves in. The Touched flag blocks input while a
 * 0.2-second button delay or a transition runs, and OnHud clears it. The draw buttons copy the
 * chosen list entry's id, draw count and cost into public fields that the cost checks and the
 * shortage panel read.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public class GachaMenuMain : MonoBehaviour
{
	/* Inspector */
	public GameObject ModePayGachaRoot = null;
	public GameObject ModeFreeGachaRoot = null;
	public Transform TitleObjs = null;
	public GameObject BackButton = null;
	public GameObject GachaBg = null;
	public GameObject DialogBg = null;
	public UISprite DialogFrame = null;
	public Transform PayBannerGrid = null;
	public GameObject PayBannerBase = null;
	public Camera PayViewCamera = null;
	public Transform FreeBannerGrid = null;
	public GameObject FreeBannerBase = null;
	public Camera FreeViewCamera = null;
	public Transform[] AnchorObj = null;

	public GameObject PayTab = null;
	public GameObject FreeTab = null;

	/* Field */
	[HideInInspector] public GachaMenuMain	MenuMain = null;
	[HideInInspector] public GachaMenuCardOver	CardOver = null;
	[HideInInspector] public GachaMenuConfirm	Confirm = null;
	[HideInInspector] public GachaMenuShortage	Shortage = null;
	[HideInInspector] public GachaMenuWebView	WebView = null;
	[HideInInspector] public GachaMenuData	Data = null;

	/// <summary>
	/// Within this class Mode is only set to PayGacha or FreeGacha, in ClickKindGacha; the sibling
	/// panels pass the other ModeT values straight to SetUiRoot, SetObjs and SetBg.
	/// </summary>
	[HideInInspector] public GachaMenuMain.ModeT	Mode	= GachaMenuMain.ModeT.PayGacha;

	/// <summary>
	/// Sibling index of the tapped banner under its grid, used as the index into PayList or
	/// FreeList; the web view also reads it to build its URL.
	/// </summary>
	[HideInInspector] public int		SelectBanner = 0;
	[HideInInspector] public string	GachaId = string.Empty;
	[HideInInspector] public int		GachaCnt = 1;
	/// <summary>
	/// Read by CalcPayNeedCost or CalcFreeNeedCost, and shown in the shortage panel's text.
	/// </summary>
	[HideInInspector] public int		GachaCost = 1;

	private ss_SceneManager	m_scene_mana;
	/// <summary>
	/// Starts true so taps are ignored until StartScene has finished its fade-in.
	/// </summary>
	private bool			Touched = true;
	/// <summary>
	/// Written by CalcPayNeedCost or CalcFreeNeedCost just before ClickGacha reads it.
	/// </summary>
	private bool			IsShortage = false;

	/// <summary>
	/// Index 0 is the gap between the frame's top edge and the first offset marker, index 1 the gap
	/// between its bottom edge and the second.
	/// </summary>
	private int[] AnchorToDialogGap = new int[2];

	public enum ModeT
	{
		PayGacha = 0,
		FreeGacha,
		CardOver,
		Confirm,
		Shortage,
		Content,
		Details,
	};

	private enum NextScene
	{
		Back = 0,
		GoTeam,
		GoShop,
	};

	/// <summary>
	/// The gaps are measured before SetAnchorObj moves any anchors, so they reflect the authored
	/// layout; ResizeDialog then applies them to the moved positions.
	/// </summary>
	void Awake()
	{
		/* オブジェクト取得 */
		MenuMain		= GetComponent<GachaMenuMain>();
		CardOver		= GetComponent<GachaMenuCardOver>();
		Confirm			= GetComponent<GachaMenuConfirm>();
		Shortage		= GetComponent<GachaMenuShortage>();
		WebView			= GetComponent<GachaMenuWebView>();
		Data			= GetComponent<GachaMenuData>();
		// May be null; ExitScene then loads scenes through SceneManager instead.
		m_scene_mana	= FindObjectOfType<ss_SceneManager>();

		/* 座標調整 */
		CalcAnchorToDialogGap();
		SetAnchorObj();
		ResizeDialog();
	}

	//! 開始
	void Start()
	{
		Resources.UnloadUnusedAssets();
		StartCoroutine(StartScene());
	}

	private IEnumerator StartScene()
	{
		/* WebView初期化 */
		WebView.Init();

		/* Header/Footer */
		Header.Instance.Open();
		Footer.Instance.Open(true);

		/* データ初期化 */
		Data.Init();
		// Data must be filled before MakeHud, because the banner counts and images come from
		// PayList and FreeList.
		Data.InitUserData();

		/* ガチャ */
		MakeHud();
		OnHud();

		/* フェード開始 */
		ss_uo.FadeIn();
		while(ss_uo.IsFade())
		{
			yield return null;
		}

		/* タッチ開始 */
		Touched = false;
	}

	//! アンカー座標と見栄えを調整するダイアログの間隔を計算
	private void CalcAnchorToDialogGap()
	{
		// Example: dialog y 0 and height 600 give frame_hh 300, a top of 300 and a bottom of -300;
		// with markers at y 250 and -260, the gaps are 50 and -40. Odd heights lose half a unit to
		// integer division.
		int dialog_y = (int)DialogFrame.transform.localPosition.y;
		int frame_hh = (DialogFrame.height / 2);
		int frame_up = (dialog_y + frame_hh);	//! 上
		int frame_dw = (dialog_y - frame_hh);	//! 下
		// Requires the frame's first child to have at least two children, with the top marker
		// first and the bottom marker second.
		Transform offset = DialogFrame.transform.GetChild(0);
		AnchorToDialogGap[0] = (frame_up - (int)(offset.GetChild(0).localPosition.y));
		AnchorToDialogGap[1] = (frame_dw - (int)(offset.GetChild(1).localPosition.y));
	}

	//! アンカー座標を計算して再設置
	private void SetAnchorObj()
	{
		UIRoot	uiroot = GachaBg.GetComponent<UIRoot>();
		for(int i=0; i<AnchorObj.Length; i++)
		{
			Vector3	pos = AnchorObj[i].localPosition;
			// Only y is recalculated against GachaBg's UIRoot; x and z are kept.
			pos.y = Common.CalcAnchorPos(uiroot, pos.y);
			AnchorObj[i].localPosition = pos;
		}
	}

	//! ダイアログのサイズを見栄えのいい位置合わせて再計算
	private void ResizeDialog()
	{
		Transform offset = DialogFrame.transform.GetChild(0);
		int top_y	= (int)(offset.GetChild(0).localPosition.y) + AnchorToDialogGap[0];
		int bottom_y	= (int)(offset.GetChild(1).localPosition.y) + AnchorToDialogGap[1];
		// Example: markers moved to 300 and -320 with gaps 50 and -40 give 350 and -360, so the
		// height is 710. The absolute values add up to the span only while top_y is at or above
		// zero and bottom_y at or below it.
		DialogFrame.height = (Mathf.Abs(top_y) + Mathf.Abs(bottom_y));
	}

	void Update()
	{
	}

	//! 戻る
	private void MoveBack()
	{
		ss_uo.GetSound().PlaySe("SE_CANCEL");
		StartCoroutine(ExitScene(NextScene.Back));
	}

	//! 画面終了
	private IEnumerator ExitScene(NextScene next_scene)
	{
		// Never cleared here, because a new scene is loaded at the end.
		Touched = true;

		/* フェード開始 */
		ss_uo.Fade();
		while(ss_uo.IsFade())
		{
			yield return null;
		}

		/* Header/Footer終了 */
		Header.Instance.Close();
		Footer.Instance.Close();

		// Each target scene goes through m_scene_mana when it exists, otherwise through
		// SceneManager.
		switch(next_scene)
		{
			case NextScene.Back:
				if(m_scene_mana) m_scene_mana.LoadSceneRoot("Home");
				else SceneManager.LoadScene("Home");
				break;
			case NextScene.GoTeam:
				if(m_scene_mana) m_scene_mana.LoadSceneRoot("CharaMenu");
				else SceneManager.LoadScene("CharaMenu");
				break;
			case NextScene.GoShop:
				if(m_scene_mana) m_scene_mana.LoadSceneRoot("Shop");
				else SceneManager.LoadScene("Shop");
				break;
		}
	}

	/* =============================================== */
	/* HUD
	   =============================================== */
	//! Mode時のHUD表示
	public void OnHud()
	{
		// Called at startup, after a tab change, and by the shortage and web view panels to come
		// back; it reopens the header and footer they closed and unlocks input.
		SetUiRoot(Mode);
		SetObjs(Mode);
		SetBg(Mode);
		Header.Instance.Open();
		Footer.Instance.Open(true);

		Touched = false;
	}

	//! HUD生成
	private void MakeHud()
	{
		/* 課金ガチャ */
		CreatePayBanner();
		SettingPayBanner();
		ScrollViewGrid.InitView(PayBannerGrid, PayViewCamera);

		/* 無料ガチャ */
		CreateFreeBanner();
		SettingFreeBanner();
		ScrollViewGrid.InitView(FreeBannerGrid, FreeViewCamera);
	}

	//! 課金ガチャバナー生成
	private void CreatePayBanner()
	{
		// Starts at 1 so that, with the base banner already the grid's first child, the grid ends
		// with one child per list entry, which SettingPayBanner indexes from 0.
		for(int i=1; i<Data.PayList.Count; i++)
		{
			GameObject obj = Instantiate(PayBannerBase);
			obj.transform.SetParent(PayBannerGrid, false);
			// Clones keep the base name, so banners are told apart by sibling index, not by name.
			obj.name = PayBannerBase.name;
		}
	}

	//! 無料ガチャバナー生成
	private void CreateFreeBanner()
	{
		for(int i=1; i<Data.FreeList.Count; i++)
		{
			GameObject obj = Instantiate(FreeBannerBase);
			obj.transform.SetParent(FreeBannerGrid, false);
			obj.name = FreeBannerBase.name;
		}
	}

	//! 課金ガチャ初期化
	private void SettingPayBanner()
	{
		for(int i=0; i<Data.PayList.Count; i++)
		{
			Transform bnr = PayBannerGrid.GetChild(i);

			//! 画像読込
			if(Logined.Instance.IsLogined)
			{
				// Entry [0] is the single draw entry and supplies the image; OnClickGacha11 reads
				// entry [1].
				string path = Data.PayList[i][0].image_path;
				if(!string.IsNullOrEmpty(path))
				{
					string img_path = WebMasterData.Instance.GetBannerImagePath(path);
					if(!string.IsNullOrEmpty(img_path))
					{
						// The "_L_st" suffix is added to the resolved path to form the banner
						// texture name.
						string img_name = img_path + "_L_st";
						bnr.GetChild(1).GetComponent<UITexture>().mainTexture = CommonResourceLoad.LoadTextureBanner(img_name, null);
					}
				}
			}

			//! 枠設定
			bnr.GetChild(3).gameObject.SetActive(true);
			bnr.GetChild(4).gameObject.SetActive(true);
			bnr.GetChild(7).gameObject.SetActive(false);
			bnr.GetChild(8).gameObject.SetActive(false);
		}
	}

	//! 無料ガチャ初期化
	private void SettingFreeBanner()
	{
		for(int i=0; i<Data.FreeList.Count; i++)
		{
			Transform bnr = FreeBannerGrid.GetChild(i);

			//! 画像読込
			if(Logined.Instance.IsLogined)
			{
				string path = Data.FreeList[i][0].image_path;
				if(!string.IsNullOrEmpty(path))
				{
					string img_path = WebMasterData.Instance.GetBannerImagePath(path);
					if(!string.IsNullOrEmpty(img_path))
					{
						string img_name = img_path + "_L_st";
						bnr.GetChild(1).GetComponent<UITexture>().mainTexture = CommonResourceLoad.LoadTextureBanner(img_name, null);
					}
				}
			}

			//! 枠設定
			bnr.GetChild(3).gameObject.SetActive(false);
			bnr.GetChild(4).gameObject.SetActive(false);
			bnr.GetChild(7).gameObject.SetActive(true);
			bnr.GetChild(8).gameObject.SetActive(true);

			// Child 5 is hidden and child 6 moved up by 25 units; this runs once per banner from
			// MakeHud, and any further call would shift it again.
			bnr.GetChild(5).gameObject.SetActive(false);
			Transform coin_cnt = bnr.GetChild(6);
			Vector3 cnt_pos = coin_cnt.localPosition;
			cnt_pos.y += 25.0f;
			coin_cnt.localPosition = cnt_pos;
		}
	}

	//! モード毎Root設定
	public void SetUiRoot(GachaMenuMain.ModeT mode)
	{
		/* 全て非表示 */
		MenuMain.SetActive(false);
		// Every panel is hidden first, so exactly one is shown afterwards; Content and Details
		// share the web view.
		CardOver.SetActive(false);
		Confirm.SetActive(false);
		Shortage.SetActive(false);
		WebView.SetActive(false);

		/* モード毎 */
		switch(mode)
		{
			case ModeT.PayGacha:
			case ModeT.FreeGacha:
				MenuMain.SetActive(true);
				break;
			case ModeT.CardOver:
				CardOver.SetActive(true);
				break;
			case ModeT.Confirm:
				Confirm.SetActive(true);
				break;
			case ModeT.Shortage:
				Shortage.SetActive(true);
				break;
			case ModeT.Content:
			case ModeT.Details:
				WebView.SetActive(true);
				break;
		}
	}

	//! モード毎オブジェクト設定
	public void SetObjs(GachaMenuMain.ModeT mode)
	{
		/* 非表示処理 */
		for(int i=0; i<TitleObjs.childCount; i++)
		{
			Transform child = TitleObjs.GetChild(i);
			child.gameObject.SetActive(false);
		}

		/* モード毎 */
		int index = -1;
		switch(mode)
		{
			case ModeT.PayGacha:
			case ModeT.FreeGacha:
				index = 0;
				break;
		}

		if(index != -1)
		{
			Transform child = TitleObjs.GetChild(index);
			child.gameObject.SetActive(true);
		}

		// The tabs change only in the two menu modes and keep their state in the other modes.
		BackButton.SetActive(false);
		switch(mode)
		{
			case ModeT.PayGacha:
				PayTab.SetActive(true);
				FreeTab.SetActive(false);
				break;
			case ModeT.FreeGacha:
				PayTab.SetActive(false);
				FreeTab.SetActive(true);
				break;
		}
	}

	//! モード毎背景設定
	public void SetBg(GachaMenuMain.ModeT mode)
	{
		switch(mode)
		{
			case ModeT.PayGacha:
			case ModeT.FreeGacha:
				GachaBg.SetActive(true);
				DialogBg.SetActive(false);
				break;
			case ModeT.CardOver:
			case ModeT.Confirm:
			case ModeT.Shortage:
				GachaBg.SetActive(false);
				DialogBg.SetActive(true);
				break;
			// The backgrounds stay as the previous mode left them, so the web view is drawn over
			// that mode's background.
			case ModeT.Content:
			case ModeT.Details:
				/* オブジェクト可視状態維持 */
				break;
		}
	}

	//! on/off HUD
	public void SetActive(bool active)
	{
		// The root is chosen from the Mode field, not from the argument; any Mode other than
		// PayGacha shows the free root.
		if(active)
		{
			if(Mode == ModeT.PayGacha)	ModePayGachaRoot.SetActive(active);
			else						ModeFreeGachaRoot.SetActive(active);
		}
		else
		{
			ModePayGachaRoot.SetActive(false);
			ModeFreeGachaRoot.SetActive(false);
		}
	}

	/* =============================================== */
	/* EVENT
	   =============================================== */
	//! Button押下.戻る
	public void OnClickBackButton()
	{
		if(!Touched)
		{
			// Back does nothing while a panel mode is active.
			switch(Mode)
			{
				case ModeT.PayGacha:
				case ModeT.FreeGacha:
					MoveBack();
					break;
			}
		}
	}

	//! Button押下.課金ガチャ
	public void OnClickKindPayGacha(GameObject obj)
	{
		if(!Touched)
		{
			// Tapping the tab of the current mode does nothing.
			if(Mode != ModeT.PayGacha)
			{
				ss_uo.GetSound().PlaySe("SE_TAP");
				StartCoroutine(ClickKindGacha(ModeT.PayGacha));
			}
		}
	}

	//! Button押下.無料ガチャ
	public void OnClickKindFreeGacha(GameObject obj)
	{
		if(!Touched)
		{
			if(Mode != ModeT.FreeGacha)
			{
				ss_uo.GetSound().PlaySe("SE_TAP");
				StartCoroutine(ClickKindGacha(ModeT.FreeGacha));
			}
		}
	}

	//! Button押下.ガチャ1回
	public void OnClickGacha1(GameObject obj)
	{
		if(!Touched)
		{
			/* 各パラメータ取得 */
			SelectBanner = obj.transform.GetSiblingIndex();
			if(Mode == ModeT.PayGacha)
			{
				GachaId		= Data.PayList[SelectBanner][0].id;
				GachaCnt	= Data.PayList[SelectBanner][0].draw_count;
				GachaCost	= Data.PayList[SelectBanner][0].cost_count;
			}
			else
			{
				GachaId		= Data.FreeList[SelectBanner][0].id;
				GachaCnt	= Data.FreeList[SelectBanner][0].draw_count;
				GachaCost	= Data.FreeList[SelectBanner][0].cost_count;
			}

			print(Mode.ToString() + ": OnClickGacha 1: Banner=" + SelectBanner + ": GachaCnt=" + GachaCnt + ": GachaId=" + GachaId + ": GachaCost=" + GachaCost);
			ss_uo.GetSound().PlaySe("SE_OK");
			StartCoroutine(ClickGacha());
		}
	}

	//! Button押下.ガチャ11回
	public void OnClickGacha11(GameObject obj)
	{
		if(!Touched)
		{
			/* 各パラメータ取得 */
			SelectBanner = obj.transform.GetSiblingIndex();
			if(Mode == ModeT.PayGacha)
			{
				// Entry [1] is the multi-draw entry, so every list element needs at least two
				// entries.
				GachaId		= Data.PayList[SelectBanner][1].id;
				GachaCnt	= Data.PayList[SelectBanner][1].draw_count;
				GachaCost	= Data.PayList[SelectBanner][1].cost_count;
			}
			else
			{
				GachaId		= Data.FreeList[SelectBanner][1].id;
				GachaCnt	= Data.FreeList[SelectBanner][1].draw_count;
				GachaCost	= Data.FreeList[SelectBanner][1].cost_count;
			}

			print(Mode.ToString() + ": OnClickGacha 11: Banner=" + SelectBanner + ": GachaCnt=" + GachaCnt + ": GachaId=" + GachaId + ": GachaCost=" + GachaCost);
			ss_uo.GetSound().PlaySe("SE_OK");
			StartCoroutine(ClickGacha());
		}
	}

	/// <summary>
	/// Input stays locked during the delay; OnHud clears Touched, and the next line clears it
	/// again.
	/// </summary>
	private IEnumerator ClickKindGacha(ModeT mode_gacha)
	{
		Touched = true;
		yield return new WaitForSeconds(0.2f);			//! ボタンの押下確認

		Mode = mode_gacha;
		OnHud();

		Touched = false;
	}

	private IEnumerator ClickGacha()
	{
		Touched = true;
		yield return new WaitForSeconds(0.2f);			//! ボタンの押下確認

		// The cost check runs before the box check, so a player who is short and has a full box
		// sees the shortage panel.
		if(Mode == ModeT.PayGacha)
		{
			CalcPayNeedCost();
		}
		else
		{
			CalcFreeNeedCost();
		}

		if(IsShortage)
		{
			/* ガチャ所持数不足時 */
			Shortage.OnHud();
			yield break;
		}

		// Drawing is allowed only while the box is under capacity. A count at or above CardBoxSize
		// triggers the full-box prompt.
		if(Data.User.CardCnt < Data.User.CardBoxSize)
		{
			/* カードBox満杯じゃないとき */
			Confirm.OnHud();
		}
		else
		{
			/* カードBox満杯のとき */
			CommonDialog.Info dialog = new CommonDialog.Info();
			dialog.Title.Sentence = WebMasterData.Instance.GetMessage(81);			//! カードの上限数
			dialog.Body.Sentence  = WebMasterData.Instance.GetMessage(85);			//! チームを編成するか、いらないカードを売却しましょう
			dialog.Buttons = new CommonDialog.ButtonId[]{ CommonDialog.ButtonId.GO_TEAM, CommonDialog.ButtonId.GO_SHOP };
			dialog.ButtonPushAutoClose = true;
			CommonDialog.Instance.Open(dialog, null);
			// Polls each frame until the dialog closes itself after a button press.
			while(CommonDialog.Instance.IsOpen())
			{
				yield return null;
			}

			/* チームに移動 */
			CommonDialog.ButtonId button = CommonDialog.Instance.GetPushButton();
			if(button == CommonDialog.ButtonId.GO_TEAM)
			{
				StartCoroutine(ExitScene(NextScene.GoTeam));
			}
			else if(button == CommonDialog.ButtonId.GO_SHOP)
			{
				StartCoroutine(ExitScene(NextScene.GoShop));
			}
			else
			{
				Touched = false;
			}
		}

	}

	//! 課金ガチャ必要金額計算
	private void CalcPayNeedCost()
	{
		// Free jewels are used first, then paid ones. Example: free 3, paid 10, cost 5 give
		// free_rest -2, so paid becomes 8 and free becomes 0.
		IsShortage = false;

		/* 所持数 */
		int free_jewel		= Data.User.FreeJewel;
		int pay_jewel		= Data.User.PayJewel;

		/* 消費後の残数 */
		int CalcFreeJewel	= free_jewel;
		int CalcPayJewel	= pay_jewel;

		/* ガチャ実行判定 */
		int jewel = (free_jewel + pay_jewel);
		// A total exactly equal to the cost counts as enough.
		if(jewel >= GachaCost) /* ガチャ実行可能 */
		{
			/* 無料ストーン計算 */
			int free_rest = (free_jewel - GachaCost);
			if(free_rest >= 0)
			{
				CalcFreeJewel = free_rest;
			}
			else
			{
				CalcPayJewel = (pay_jewel + free_rest);
				CalcFreeJewel = 0;
			}
		}
		else
		{
			/* ガチャ実行不可 */
			IsShortage = true;
			CalcFreeJewel	= 0;
			CalcPayJewel	= 0;
		}
	}

	//! 無料ガチャ必要金額計算
	private void CalcFreeNeedCost()
	{
		// Example: 3 coins with a cost of 5 sets IsShortage; 5 coins with a cost of 5 leave 0.
		IsShortage = false;

		/* 所持数 */
		int ageage_coin	= Data.User.AgeageCoin;

		/* 消費後の残数 */
		int CalcAgeageCoin	= ageage_coin;

		/* ガチャ実行判定 */
		if(ageage_coin >= GachaCost)
		{
			CalcAgeageCoin	= (ageage_coin - GachaCost);
		}
		else
		{
			IsShortage = true;
			CalcAgeageCoin	= 0;
		}
	}

	//! Button押下.情報
	public void OnClickContent(GameObject obj)
	{
		if(!Touched)
		{
			// The web view reads SelectBanner together with Mode to choose the gacha id.
			SelectBanner = obj.transform.GetSiblingIndex();
			print(Mode.ToString() + ": OnClickContent: banner=" + SelectBanner);

			ss_uo.GetSound().PlaySe("SE_TAP");
			StartCoroutine(OpenWebView(ModeT.Content));
		}
	}

	//! Button押下.詳細
	public void OnClickDetails(GameObject obj)
	{
		if(!Touched)
		{
			SelectBanner = obj.transform.GetSiblingIndex();
			print(Mode.ToString() + ": OnClickDetails: banner=" + SelectBanner);

			ss_uo.GetSound().PlaySe("SE_TAP");
			StartCoroutine(OpenWebView(ModeT.Details));
		}
	}

	//! WebViewオープン
	private IEnumerator OpenWebView(ModeT mode)
	{
		// Touched stays true; the web view gates its own buttons and hands back through
		// MenuMain.OnHud, which clears it.
		Touched = true;
		yield return new WaitForSeconds(0.2f);			//! ボタンの押下確認

		/* WebView立ち上げ */
		WebView.OnHud(mode);
		// Waits until the web page or its error dialog is active.
		while(!WebView.IsExec())
		{
			yield return null;
		}
	}
}
