/*
 * Runs the news screen: it loads entries, builds banners, opens a notice's detail page in a web
 * view when a banner is tapped, and on leaving reports newly read notices to the server before
 * changing scene. The Exit flag gates every button handler. It stays true during the fade-in,
 * during each coroutine transition and when there is no data, and is cleared only when a
 * transition finishes. WebAPIDone and WebAPIOk are shared between ExitScene's wait loop and the
 * response and retry callbacks.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using net;

public class NewsMain : MonoBehaviour
{
	private enum NextScene
	{
		Back,
		GoHome,
	}

	public UIRoot				UiRoot;
	public GameObject			BannerRoot;
	public UISprite				Dialog;
	public GameObject			OkButton;
	public GameObject			BackButton;
	public Transform[]			AnchorObj;
	// Component.
	private ss_SceneManager		m_scene_mana;
	private NewsBanner			Banner;
	private NewsData			Data;
	private bool				NoneData;
	// Other.
	private int					SelectNews = 0;
	private int					AnchorToDialogGap;
	/// <summary>
	/// Starts true so taps are ignored until StartScene's fade-in completes.
	/// </summary>
	private bool				Exit = true;
	// WebApi.
	bool						WebAPIDone;
	bool						WebAPIOk;
	private WebViewManager		WebView;

	/// <summary>
	/// When set, leaving goes to the Home root instead of back.
	/// </summary>
	public static bool			FromTitle = false;



	private void Awake()
	{
		m_scene_mana = FindObjectOfType<ss_SceneManager>();
		Banner = GetComponent<NewsBanner>();
		Data = GetComponent<NewsData>();
		WebView = FindObjectOfType<WebViewManager>();

		// The gap is measured before SetAnchorObj moves the anchors, so ResizeDialog can restore
		// the same distance afterwards.
		CalcAnchorToDialogGap();
		SetAnchorObj();
		ResizeDialog();
	}

	private void Start()
	{
		Resources.UnloadUnusedAssets();

		OkButton.SetActive( true );
		BackButton.SetActive( false );

		WebView.Init();
		// Data must be filled before Banner.Init reads it; a true result means no banner is
		// visible.
		Data.Init();
		if ( Banner.Init() == true ) {
			NoneData = true;
			StartCoroutine( NoneDataDialog() );
		}

		StartCoroutine( StartScene() );
	}

	private IEnumerator StartScene()
	{
		ss_uo.FadeIn();
		while ( ss_uo.IsFade() == true ) { yield return null; }
	
		// With no data Exit stays true, and NoneDataDialog leads the way out.
		if ( NoneData == false ) {
			Exit = false;
		}
	}

	private void CalcAnchorToDialogGap()
	{
		int dialogHeight = Dialog.height;
		int frameLocalPosY = (int)(Dialog.transform.GetChild(0).GetChild(0).localPosition.y);
		// Example: a height of 600 and a frame at y 200 give a gap of 100.
		AnchorToDialogGap = ((dialogHeight / 2) - frameLocalPosY);
	}

	private void ResizeDialog()
	{
		int frameLocalPosY = (int)(Dialog.transform.GetChild(0).GetChild(0).localPosition.y);
		// With a gap of 100 and the frame now at y 250, the height becomes 700.
		int newHeight = ( frameLocalPosY + AnchorToDialogGap ) * 2;
		Dialog.height = newHeight;
	}

	private void SetAnchorObj()
	{
		for ( var i = 0; i < AnchorObj.Length; ++i ) {
			var pos = AnchorObj[i].localPosition;
			pos.y = Common.CalcAnchorPos( UiRoot, pos.y );
			AnchorObj[i].localPosition = pos;
		}
	}

	private void Update()
	{
		// A clicked web view error dialog returns to the banner list and skips the opening wait.
		if ( WebView.ErrorDialogActive == true && WebView.ErrorDialogClicked == true ) {
			StartCoroutine( ClickBack(false) );
		}

		if ( Exit == true ) {
			return;
		}
	}

	private void MoveBack()
	{
		NextScene next = NextScene.Back;
		if ( FromTitle == true ) {
			next = NextScene.GoHome;
		}

		StartCoroutine( ExitScene( next ) );
	}
		
	private IEnumerator ExitScene( NextScene next_scene )
	{
		Exit = true;

		// テロップ未読のお知らせIDを取得.
		bool dataOk = false;
		List<int> id_list = new List<int>();
		// Collects notices opened during this visit that are still unread on the server, and marks
		// them read locally.
		for ( var i = 0; i < Data.News.Count; ++i ) {
			if ( Data.News[i].IsRead == true && Data.News[i].NoticeInfo.isRead == 0 ) {
				id_list.Add(Data.News[i].NoticeInfo.noticeId);
				Data.News[i].NoticeInfo.isRead = 1;
			}
		}
		if ( id_list.Count > 0 ) {
			dataOk = true;
		}

		// Loops until the request succeeds. The retry and close actions of a failure both set only
		// WebAPIDone, so the same id list is sent again. When offline, or when there is nothing to
		// send, the loop passes at once.
		while ( true ) {
			WebAPIDone = false;
			WebAPIOk = false;
			if ( Logined.Instance.IsLogined == true && dataOk == true ) {
				// お知らせ状態更新.
				WebAPI.UserRegisterNoticeState( UserRegisterNoticeStateCallback, id_list );
			// ログインしていない場合.
			} else {
				WebAPIDone = true;
				WebAPIOk = true;
			}
			while ( WebAPIDone == false ) { yield return null; }
			if ( WebAPIOk == true ) { break; }
		}

		// シーンを戻る.
		ss_uo.Fade();
		while ( ss_uo.IsFade() == true ) { yield return null; }

		WebView.Close();

		switch ( next_scene ) {
			case NextScene.Back:
				// Without a scene manager it loads the scene directly.
				if ( m_scene_mana ) {
					m_scene_mana.LoadSceneBack();
				} else {
					SceneManager.LoadScene("Boot");
				}
				break;
			case NextScene.GoHome:
				if ( m_scene_mana ) {
					m_scene_mana.LoadSceneRoot("Home");
				} else {
					SceneManager.LoadScene("Home");
				}
				break;
		}
	}

	// お知らせ状態更新.
	private void UserRegisterNoticeStateCallback( ResponseUserRegisterNoticeState response, int error_code )
	{
		print("---ResponseUserRegisterNoticeState: err=" + error_code + " statusCode=" + response.statusCode);
		if ( error_code == 0 && response.statusCode == 0 ) {
			// Only a zero error code together with a zero status counts as success.
			UserPrefs.Instance.User.NoticeCount = response.noticeCount;
			// 完了.
			WebAPIDone = true;
			WebAPIOk = true;
		} else {
			// エラーダイアログ.
			WebApiErrorDialogCommand.Instance.SetRetryAction(RetryCallback);
			WebApiErrorDialogCommand.Instance.SetCloseAction(RetryCallback);
		}
	}

	private void RetryCallback()
	{
		// リトライ状態へ.
		drop.Web.SetRetryMode(true);
		// リトライ.
		WebAPIDone = true;
	}

	// OKボタンクリック.
	public void OnClickOkButton()
	{
		if ( Exit == true ) {
			return;
		}

		ss_uo.GetSound().PlaySe( "SE_OK" );

		// 戻る処理.
		MoveBack();
	}

	// 閉じるボタンクリック.
	public void OnClickCloseButton()
	{
		if ( Exit == true ) {
			return;
		}

		ss_uo.GetSound().PlaySe( "SE_CANCEL" );

		// 戻る処理.
		MoveBack();
	}

	// 戻るボタンクリック.
	public void OnClickBackButton()
	{
		if ( Exit == true ) {
			return;
		}

		ss_uo.GetSound().PlaySe( "SE_OK" );

		// 戻る処理.
		StartCoroutine( ClickBack(true) );
	}

	private IEnumerator ClickBack( bool opening_wait )
	{
		Exit = true;

		// Webビューが立ち上がる前にClose命令がかかると落ちるので止める.
		if ( opening_wait == true ) {
			yield return new WaitForSeconds(0.2f);
		}
		// Webビュー閉じる.
		WebView.Close();
		// バナー用表示処理.
		BannerRoot.SetActive( true );
		OkButton.SetActive( true );
		BackButton.SetActive( false );
		// バナー.
		Banner.SetBannerColliderEnable( true );

		Exit = false;
	}

	// バナークリック.
	public void OnClickBanner( GameObject obj )
	{
		if ( Exit == true ) {
			return;
		}

		// The sibling index equals the News index because grid child i is News[i].
		SelectNews = obj.transform.GetSiblingIndex();
		print("OnClickBanner No=" + SelectNews);

		ss_uo.GetSound().PlaySe( "SE_OK" );
		StartCoroutine( ClickBanner() );
	}

	private IEnumerator ClickBanner()
	{
		Exit = true;

		// バナー.
		Banner.SetBannerColliderEnable( false );
		// Colliders stay off during this wait so that no other banner can be tapped.
		yield return new WaitForSeconds(0.2f);
		// バナー用表示処理.
		BannerRoot.SetActive( false );
		OkButton.SetActive( false );
		BackButton.SetActive( true );

		// Notice id 3 yields the base URL followed by "/information/detail?id=3".
		string url = drop.Web.GetBaseUrl() + "/information/detail?id=" + Data.News[SelectNews].NoticeInfo.noticeId.ToString();
		WebView.Open( url );
		while ( WebView.ViewActive == false && WebView.ErrorDialogActive == false ) { yield return null; }
		// The entry is marked read only if the page actually opened, not when the error dialog
		// appeared.
		if ( WebView.ViewActive == true ) {
			// 既読.
			Data.News[SelectNews].IsRead = true;
		}
		// バナーの新着切り替え.
		Banner.RewriteBannerNew();

		Exit = false;
	}

	private IEnumerator NoneDataDialog()
	{
		yield return new WaitForSeconds(0.2f);

		CommonDialog.Info dialog = new CommonDialog.Info();
		dialog.Title.Sentence = WebMasterData.Instance.GetMessage(97);
		dialog.Body.Sentence = WebMasterData.Instance.GetMessage(98);
		dialog.ButtonPushAutoClose = true;
		CommonDialog.Instance.Open( dialog, null );
		// Waits for the dialog to close and then leaves the screen; MoveBack does not check Exit.
		while ( CommonDialog.Instance.IsOpen() == true ) {
			yield return null;
		}

		MoveBack();
	}
}
