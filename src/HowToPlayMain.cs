/*
 * Builds the how-to-play screen: Awake takes the help master entries with data_type 1, orders
 * them, writes the first into BannerBase and clones BannerBase under GridObj for each remaining
 * entry, each banner carrying a title and a path label. Tapping a banner hides the grid, shows the
 * dialog and opens the web view at the base web URL plus that path; PushClose reverses this. The
 * busy flag blocks buttons until the fade-in ends and during exit, and Update re-runs WebView.Init
 * after its error dialog is clicked.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using sspackage;
using net;

/// <summary>
/// あそびかた
/// </summary>
public class HowToPlayMain : MonoBehaviour 
{
	public UIRoot UiRoot;
	public Transform[] AnchorObj;

	public WebViewManager WebView;
	public Transform BannerGrid;	// Webviewの起動ボタン リストはScrollView
	public GameObject GridObj;		// 設置するGrid
	public Camera ViewCamera;
	public GameObject Dialog;		// Webviewを起動した時に背景に表示するDialog
	public Transform[] WebViewAnchor;
	public GameObject BannerBase; 	// Webview起動ボタン生成用 マスタ読み込み後生成
	private Vector3[] WebViewAnchor_tmp;
	private ss_SceneManager SceneMana;								// シーン遷移管理クラス
	/// <summary>
	/// Starts true so no button reacts before StartScene's fade-in ends.
	/// </summary>
	private bool busy = true;										// 処理中フラグ

#region "Unity標準"

	private void Awake()
	{
		this.SceneMana = FindObjectOfType<ss_SceneManager>();
		// マスタ取得
		ResponseMasterGetList masterdata = WebMasterData.Instance.Master;
		// dataType = 1をリストで取得
		List<MasterHelp> mhList = masterdata.masterHelp.FindAll(a => a.data_type == 1);
		//ソート
		mhList.Sort((a, b) => a.display_order - b.display_order);
		//入れ替え
		mhList.Reverse();
		// GridにWebview起動ボタンを設置
		// 1つ目はBannerBaseを使用して文言を設定
		UILabel title = BannerBase.transform.FindChild("title").gameObject.GetComponent<UILabel>();
		// Needs at least one matching help entry, since index 0 is read without a count check.
		title.text = mhList[0].title;
		UILabel path = BannerBase.transform.FindChild("path").gameObject.GetComponent<UILabel>();
		path.text = mhList[0].path;
		// それ以降は複製してリストの数だけ設置
		for (int CreCount = 1; CreCount < mhList.Count ; CreCount++) {
			GameObject insBanner = UnityEngine.Object.Instantiate(BannerBase);
			// Passing false keeps the clone's local transform instead of its world position when
			// parenting it into the grid.
			insBanner.transform.SetParent(this.GridObj.transform, false);
			UILabel titleObj = insBanner.transform.FindChild("title").gameObject.GetComponent<UILabel>();
			titleObj.text = mhList[CreCount].title;
			UILabel pathObj = insBanner.transform.FindChild("path").gameObject.GetComponent<UILabel>();
			pathObj.text = mhList[CreCount].path;
		}
		this.SetAnchorObj();
		// 画面外の物をOffにする
		ScrollViewGrid.InitView(this.BannerGrid, this.ViewCamera);

		// webviewのVectorをちゃんと生成されてからひな形用の変数に渡す
		WebViewAnchor_tmp = new Vector3[2];
		// Only x and y are kept and z is forced to 0; Start writes these back once the web view
		// object is active.
		WebViewAnchor_tmp[0].x = WebViewAnchor[0].localPosition.x;
		WebViewAnchor_tmp[0].y = WebViewAnchor[0].localPosition.y;
		WebViewAnchor_tmp[0].z = 0f;
		WebViewAnchor_tmp[1].x = WebViewAnchor[1].localPosition.x;
		WebViewAnchor_tmp[1].y = WebViewAnchor[1].localPosition.y;
		WebViewAnchor_tmp[1].z = 0f;
		// この時点でSetActiveをtrueにし、DiscriptionDialogの中にwebview用計算をさせる
		this.WebView.gameObject.SetActive(true);
	}
		
	private void Start() 
	{
		// 上記Awakeで設定したVector変数を適用
		WebViewAnchor[0].localPosition = WebViewAnchor_tmp[0];
		WebViewAnchor[1].localPosition = WebViewAnchor_tmp[1];
		//インスペクタで変えるとSetViewPosition周りでwebview位置がうまくいかなくなってた

		this.WebView.Init();

		// Frees assets no longer referenced after the scene change.
		Resources.UnloadUnusedAssets();

		Header.Instance.Open();
		Footer.Instance.Open(true);

		this.StartCoroutine(StartScene());
	}
	
	/// <summary>
	/// シーン開始時処理
	/// </summary>
	/// <returns>The scene.</returns>
	private IEnumerator StartScene()
	{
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
		if (this.WebView.ErrorDialogActive == true) {
			// Both flags must be set before Init is called again to re-show the web view.
			if (this.WebView.ErrorDialogClicked == true) {
				this.WebView.Init();
			}
		}
	}

#endregion

#region "シーン遷移"

	/// <summary>
	/// 閉じるボタン押下時シーン遷移を行う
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
		// Header and footer close only after the fade finishes.
		Header.Instance.Close();
		Footer.Instance.Close();
		this.SceneMana.LoadSceneBack();
	}

#endregion

#region "ボタンイベント"

	/// <summary>
	/// 閉じるボタン押下時処理
	/// </summary>
	public void PushBackButton()
	{
		if (this.busy == false) {
			ss_uo.GetSound().PlaySe("SE_CANCEL");
			// 閉じる前にwebview削除
			this.WebView.Close();
			this.StartCoroutine(this.ExitScene());
		}
	}

	/// <summary>
	/// バナー押下時処理
	/// </summary>
	public void PushBanner(UILabel path)
	{
		if (this.busy == false) {
			ss_uo.GetSound().PlaySe("SE_TAP");
			// バナーを非表示
			this.GridObj.SetActive(false);
			// 閉じるボタンとWebView、背景を表示
			this.Dialog.SetActive(true);
			this.WebView.gameObject.SetActive(true);		
			// URL作成
			this.WebView.Open(drop.Web.GetWebBaseUrl() + path.text);
			// WebView表示完了まで操作をブロック
			this.StartCoroutine(this.WaitWebViewOpen());
		}
	}

	/// <summary>
	/// WebView表示完了
	/// </summary>
	private IEnumerator WaitWebViewOpen()
	{
		this.busy = true;
		while (this.WebView == false)
		{
			yield return null;
		}
		this.busy = false;
		yield break;
	}
	

	/// <summary>
	/// 閉じるボタン押下時処理
	/// </summary>
	public void PushClose()
	{
		if (this.busy == false) {
			ss_uo.GetSound().PlaySe("SE_CANCEL");
			this.GridObj.SetActive(true);
			this.Dialog.SetActive(false);
			// Hides the web view object before closing it, while PushBackButton only closes it.
			this.WebView.gameObject.SetActive(false);
			this.WebView.Close();
		}
	}
#endregion
}
