/*
 * Shows gacha web pages over the menu. GachaMenuMain calls Init at scene start to read the base
 * URL and set up the WebViewManager. OpenWebView then calls OnHud with Content or Details, which
 * switches the shared roots, closes the header and footer, and opens a URL built from the base, a
 * fixed path and the selected banner's id. Update watches ViewMode, unlocks the buttons once the
 * page or error dialog is up, and closes the view when the error dialog is clicked. Closing resets
 * ViewMode to PayGacha, which stops that watching, and hands back to MenuMain.OnHud.
 */
using System.Collections;
using UnityEngine;

public class GachaMenuWebView : MonoBehaviour
{
	/* Inspector */
	public UIRoot UiRoot;
	public GameObject Hud = null;
	public UISprite Dialog = null;
	public Transform[] AnchorObj = null;

	/* Field */
	private string BaseURL = string.Empty;

	private WebViewManager	WebView		= null;
	private GachaMenuMain	Main		= null;
	private GachaMenuMain.ModeT ViewMode	= GachaMenuMain.ModeT.PayGacha;

	/// <summary>
	/// Starts true, and OnHud sets it again; buttons stay ignored until Update sees IsExec return
	/// true.
	/// </summary>
	private bool Touched = true;

	/// <summary>
	/// Distance from the dialog's top edge to its title.
	/// </summary>
	int AnchorToDialogGap;

	void Awake()
	{
		/* オブジェクト取得 */
		WebView	= FindObjectOfType<WebViewManager>();
		Main	= GetComponent<GachaMenuMain>();

		/* 座標調整 */
		CalcAnchorToDialogGap();
		SetAnchorObj();
		ResizeDialog();
	}

	public void Init()
	{
		BaseURL = drop.Web.GetBaseUrl();
		WebView.Init();
	}

	//! アンカー座標と見栄えを調整するダイアログの間隔を計算
	private void CalcAnchorToDialogGap()
	{
		/* ダイアログサイズ */
		int dialog_height = Dialog.height;

		/* アンカー座標とタイトル名の距離 */
		Transform offset = Dialog.transform.GetChild(0);
		Transform title  = offset.GetChild(0);
		int		  title_y = (int)title.localPosition.y;

		/* 計算 */
		AnchorToDialogGap = (dialog_height / 2) - title_y;
	}

	//! アンカー座標を計算して再設置
	private void SetAnchorObj()
	{
		/* アンカー座標計算 */
		for(int i=0; i<AnchorObj.Length; i++)
		{
			Vector3 pos = AnchorObj[i].localPosition;
			pos.y = Common.CalcAnchorPos(UiRoot, pos.y);
			AnchorObj[i].localPosition = pos;
		}
	}

	//! ダイアログのサイズを見栄えのいい位置合わせて再計算
	private void ResizeDialog()
	{
		Transform offset = Dialog.transform.GetChild(0);
		Transform title  = offset.GetChild(0);

		int title_y = (int)title.localPosition.y;
		// Example: a title anchored to 420 with a gap of 50 gives (420 + 50) * 2 = 940; doubling
		// treats the dialog as centred on its origin.
		int new_height = (title_y + AnchorToDialogGap) * 2;
		Dialog.height = new_height;
	}

	void Update()
	{
		// Only Content and Details are watched; in any other ViewMode each frame does nothing.
		switch(ViewMode)
		{
			case GachaMenuMain.ModeT.Content:
			case GachaMenuMain.ModeT.Details:
				/* WebViewの起動判定 */
				if(Touched)
				{
					if(IsExec())
					{
						Touched = false;
					}
				}

				// An error dialog click closes at once, without the tap delay.
				if(WebView.ErrorDialogActive && WebView.ErrorDialogClicked)
				{
					StartCoroutine(ClickCloseBack(false));
				}

				break;
		}
	}

	/* =============================================== */
	/* HUD
	   =============================================== */
	//! HUD表示
	public void OnHud(GachaMenuMain.ModeT mode)
	{
		Touched = true;

		ViewMode = mode;
		Main.SetUiRoot(ViewMode);
		Main.SetObjs(ViewMode);
		Main.SetBg(ViewMode);

		Header.Instance.Close();
		Footer.Instance.Close();

		string url = string.Empty;
		// Content opens the gacha_ratio page; any other mode opens gacha_detail.
		if(ViewMode == GachaMenuMain.ModeT.Content)		url = "/information/gacha_ratio?gachaId=";
		else											url = "/information/gacha_detail?gachaId=";

		string GachaId = string.Empty;
		// Both pages use the id of the banner's [0] entry, whichever draw button exists.
		if(Main.Mode == GachaMenuMain.ModeT.PayGacha)	GachaId = Main.Data.PayList[Main.SelectBanner][0].id;
		else											GachaId = Main.Data.FreeList[Main.SelectBanner][0].id;

		WebView.Open(BaseURL + url + GachaId);
	}

	//! on/off HUD
	public void SetActive(bool active)
	{
		Hud.SetActive(active);
	}

	/* =============================================== */
	/* STATE
	   =============================================== */
	//! WebView起動
	public bool IsExec()
	{
		// True while the page or its error dialog is showing.
		return (WebView.ViewActive || WebView.ErrorDialogActive);
	}

	/* =============================================== */
	/* EVENT
	   =============================================== */
	//! Button押下.戻る
	public void OnClickBackButton()
	{
		if(!Touched)
		{
			ss_uo.GetSound().PlaySe("SE_OK");
			StartCoroutine(ClickCloseBack(true));
		}
	}

	//! Button押下.閉じる
	public void OnClickCloseButton()
	{
		if(!Touched)
		{
			ss_uo.GetSound().PlaySe("SE_CANCEL");
			StartCoroutine(ClickCloseBack(true));
		}
	}

	private IEnumerator ClickCloseBack(bool is_wait)
	{
		Touched = true;
		// The error path passes false and closes without the delay.
		if(is_wait)
		{
			yield return new WaitForSeconds(0.2f);			//! ボタンの押下確認
		}

		WebView.Close();
		// Resetting ViewMode stops Update from handling this view until the next OnHud.
		ViewMode = GachaMenuMain.ModeT.PayGacha;
		Main.MenuMain.OnHud();
	}
}
