/*
 * Drives the inquiry screen: it sets the title and link labels from the message master, fades in,
 * then serves the back button, a link that opens a page in the in-app web view and shows viewObj,
 * and an inquiry button that opens the external browser. The inquiry address carries the app
 * version, the player's nickname and user code, and the device model and OS as query parameters.
 * Update hides viewObj whenever the web view's error dialog is up and re-initialises the web view
 * once that dialog is clicked.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using sspackage;
using net;

/// <summary>
/// お問い合わせ
/// </summary>
public class InquiryMain : MonoBehaviour 
{
	public UIRoot UiRoot;
	public GameObject viewObj;	// お問い合せリンク表示Obj
	public WebViewManager WebView;
	public Transform[] AnchorObj;
	public UILabel Message1;			// タイトル
	public UILabel Message2;			// リンク
	const string InquiryURL = "https://inquiry.example/app/";	// お問い合せURL

	private ss_SceneManager SceneMana;								// シーン遷移管理クラス
	private bool busy = true;										// 処理中フラグ
	
#region "Unity標準"

	private void Awake()
	{
		this.SceneMana = FindObjectOfType<ss_SceneManager>();

		this.SetAnchorObj();
		// viewObj stays hidden until PushLink opens a page.
		viewObj.SetActive(false);
		// Loads saved preferences so the profile name and user code read by PushInquiryButton are
		// present.
		UserPrefs.Instance.Load();
	}
	
	private void Start() 
	{
		//リソース解放
		Resources.UnloadUnusedAssets();

		this.WebView.Init();

		this.StartCoroutine(StartScene());
	}
	
	/// <summary>
	/// シーン開始時処理
	/// </summary>
	/// <returns>The scene.</returns>
	private IEnumerator StartScene()
	{
		// マスターデータから文言をセット
		List<MasterMessage> ms = WebMasterData.Instance.Master.masterMessage;
		if (ms != null)
		{
			// Find returns null for a missing id, so both message ids must exist in the master.
			this.Message1.text          = ms.Find(a => a.id == "msg_lb_0017").message;
			this.Message2.text         = ms.Find(a => a.id == "msg_lb_0109").message;
		}
		//フェードイン
		ss_uo.FadeIn();
		while (ss_uo.IsFade() == true)
		{
			yield return null;
		}
		this.busy = false;
	}

	/// <summary>
	/// アンカー反映
	/// </summary>
	private void SetAnchorObj()
	{
		// アンカーの左下基準座標を再設定
		for (int Cnt = 0; Cnt < this.AnchorObj.Length; Cnt++)
		{
			Common.AspectAnchorPosY(this.UiRoot, this.AnchorObj[Cnt]);
		}
	}
	
	/// <summary>
	/// Update
	/// </summary>
	private void Update() 
	{
		// ErrorDialog表示中にダイアログのクリックを受けたら、
		// 再度webviewを初期化して表示する処理。
		// WebViewManagerのInitは、ダイアログを閉じると実行されず、
		// ErrorDialogClickedの監視ができないので、
		// 外から監視してInit叩いてる。
		if (this.WebView.ErrorDialogActive == true ) {
			// Hiding the frame while the error dialog shows keeps it from covering the dialog.
			this.viewObj.SetActive(false);
			if (this.WebView.ErrorDialogClicked == true) {
				this.WebView.Init();				
			}
		}
	}
#endregion

#region "シーン遷移"

	/// <summary>
	/// 戻るボタン押下時シーン遷移を行う
	/// </summary>
	/// <returns>The scene.</returns>
	private IEnumerator ExitScene()
	{
		this.busy = true;
		
		ss_uo.Fade();
		while (ss_uo.IsFade() == true)
		{
			yield return null;
		}
		this.SceneMana.LoadSceneBack();
	}

#endregion

#region "ボタンイベント"

	/// <summary>
	/// 戻るボタン押下時処理
	/// </summary>
	public void PushBackButton()
	{
		if (this.busy == false) {
			ss_uo.GetSound().PlaySe("SE_CANCEL");
			this.StartCoroutine(this.ExitScene());
		}
	}

	/// <summary>
	/// お問い合わせリンク押下時
	/// </summary>
	public void PushLink(GameObject LinkObj)
	{
		if (this.busy == false) {
			ss_uo.GetSound().PlaySe("SE_TAP");
			print("PushUserPolicy");
			this.WebView.Open("http://app.example/agreement/acceptable.php");
			// The web view page is fixed here; viewObj is shown after Open is called.
			this.viewObj.SetActive(true);
		}
	}

	/// <summary>
	/// お問い合わせ本ボタン押下時
	/// </summary>
	public void PushInquiryButton()
	{
		if (this.busy == false) {
			ss_uo.GetSound().PlaySe("SE_TAP");
			string appVersion = Application.version;
			// Each parameter is joined as key=value with & between them, in a fixed order after
			// the base inquiry address.
			Application.OpenURL(
				InquiryURL + "?app_version=" + appVersion 
				+ "&" + "nickname=" + UserPrefs.Instance.User.Profile.name 
				+ "&" + "userid=" + UserPrefs.Instance.User.Profile.userCode
				+ "&" + "device=" + SystemInfo.deviceModel 
				+ "&" + "os_version=" + SystemInfo.operatingSystem);
		}
	}
#endregion
}
