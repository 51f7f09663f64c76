/*
 * Runs the welcome screen, which lists players to approve as friends and then moves on to the News
 * scene. StartScene fills the list through FriendWelcome; when it is empty, a no-data dialog leads
 * straight to News. Approving a banner goes through a confirm dialog, a server request repeated
 * until it succeeds and a done dialog, after which that banner is hidden. Once no banner is left,
 * the no-data dialog ends the screen again. Exit, together with the header, footer and banner
 * colliders, blocks input while fades, dialogs and requests run.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FriendWelcomeMain : MonoBehaviour {
	// 外部参照オブジェクト
	public UIRoot	UiRoot;

	// 非同期で読み込みが必要なオブジェクト
	public Transform Titles;
	public Transform ScrollViewAnchor;
	public Transform BackButton;
	public Transform ForwardButton;
	public Transform GoodbyListCnt;

	private ss_SceneManager m_scene_mana = null;
	private FriendWelcome m_welcome;
	private FriendData    m_data;

	/// <summary>
	/// Set when the list is empty at start, so StartScene leaves Exit true while NoneDataDialog
	/// runs.
	/// </summary>
	private bool        m_noneData;
	/// <summary>
	/// Grid position of the tapped banner, used as the list index for the name, user id and
	/// selection calls.
	/// </summary>
	private int			m_selectedBannerNo;

	bool WebAPIDone;
	bool WebAPIOk;

	enum NextScene {
		GoNews,
	}

	// 動作モード
	bool Exit = true;

	void Awake() {
		m_scene_mana = (ss_SceneManager)FindObjectOfType(typeof(ss_SceneManager));

		m_welcome = GetComponent<FriendWelcome>();
		m_data    = GetComponent<FriendData>();

		SetTitleAnchor();
		SetScrollViewAnchor();
		SetOtherAnchor();
	}

	void Start() {
		Resources.UnloadUnusedAssets();

		ss_uo.GetSound().PlayBgm("MENU", false);
		StartCoroutine(StartScene());
    }

	IEnumerator StartScene() {
		Header.Instance.Open();
		Footer.Instance.Open(true);
		// Header and footer buttons stay disabled for the whole screen; only ExitScene touches
		// them again, disabling them before its fade.
		Header.Instance.SetButtonEnable(false);
		Footer.Instance.SetButtonEnable(false);

		m_data.SetFriendlyRank();
		ss_uo.FadeIn();
		// Init returns true when no banner is visible; in that case the no-data dialog starts only
		// after the fade-in ends.
		if (m_welcome.Init()) {
			while(ss_uo.IsFade()) { yield return null; }

			m_noneData = true;
			StartCoroutine(NoneDataDialog());
		}

		// With data this is the only wait before input unlocks; in the empty case the fade is
		// already over and Exit stays true.
		while(ss_uo.IsFade()) { yield return null; }

		if (!m_noneData) {
			Exit = false;
		}
	}

	// タイトルアンカーの設定
	void SetTitleAnchor() {
		for (int i = 0; i < Titles.childCount; i++) {
			Transform 	trans = Titles.GetChild(i);
			Vector3    	pos = trans.localPosition;
			pos.y = Common.CalcAnchorPos(UiRoot, pos.y);
			trans.localPosition = pos;
		}
	}

	// スクロールビューのアンカーの設定
	void SetScrollViewAnchor() {
		for (int i = 0; i < ScrollViewAnchor.childCount; i++) {
			Transform trans = ScrollViewAnchor.GetChild(i);
			Vector3   pos = trans.localPosition;
			pos.y = Common.CalcAnchorPos(UiRoot, pos.y);
			trans.localPosition = pos;
		}
	}

	void SetOtherAnchor() {
		Vector3 pos = ForwardButton.localPosition;
		pos.y = Common.CalcAnchorPos(UiRoot, pos.y);
		ForwardButton.localPosition = pos;
	}

	void Update() {
		if (Exit) {
			return;
		}
	}

	IEnumerator ExitScene(NextScene next_scene) {
		Exit = true;

		Header.Instance.SetButtonEnable(false);
		Footer.Instance.SetButtonEnable(false);
		ss_uo.Fade();
		while(ss_uo.IsFade()) { yield return null; }

		Header.Instance.Close();
		Footer.Instance.Close();

		switch (next_scene) {
		case NextScene.GoNews:
			// Written to a static before the load, so the value survives the scene change.
			NewsMain.FromTitle = true;
			if (m_scene_mana) {
				m_scene_mana.LoadSceneNextAdd("News");
			}else{
				UnityEngine.SceneManagement.SceneManager.LoadScene("News");
			}
			break;
		}
	}

	/// <summary>
	/// Back leads to News, the only destination this screen has.
	/// </summary>
	void MoveBack() {
		StartCoroutine(ExitScene(NextScene.GoNews));
	}

	public void OnClickForwardButton() {
		if (Exit) {
 			return;
 		}

		ss_uo.GetSound().PlaySe("SE_OK");
		StartCoroutine(ClickForwardWelcome());
	}

	/// <summary>
	/// Forward asks for confirmation first; any answer other than YES unlocks input again.
	/// </summary>
	IEnumerator ClickForwardWelcome() {
		Exit = true;

		yield return new WaitForSeconds(0.2f);

		// 戻りますか？の確認
		CommonDialog.Info dialog = new CommonDialog.Info();
		dialog.Title.Sentence = WebMasterData.Instance.GetMessage(149);
		dialog.Body.Sentence  = WebMasterData.Instance.GetMessage(150);
		dialog.Buttons = new[]{ CommonDialog.ButtonId.NO, CommonDialog.ButtonId.YES };
		dialog.ButtonPushAutoClose = true;
		CommonDialog.Instance.Open(dialog);
		while (CommonDialog.Instance.IsOpen()) { yield return null; }

		CommonDialog.ButtonId button_id = CommonDialog.Instance.GetPushButton();
		switch (button_id) {
		case CommonDialog.ButtonId.YES:
			StartCoroutine(ExitScene(NextScene.GoNews));
			break;
		default:
			Exit = false;
			break;
		}
	}

	public void OnClickConfirmButton(GameObject obj) {
		if (Exit) {
 			return;
 		}

		// The sibling index of the passed object is used as the list index, so that object must be
		// a banner directly under BannerGrid.
		m_selectedBannerNo = obj.transform.GetSiblingIndex();
		print("OnClickConfirmButton() No=" + m_selectedBannerNo);

		ss_uo.GetSound().PlaySe("SE_OK");
		StartCoroutine(ClickConfirmButton());
	}

	IEnumerator ClickConfirmButton() {
		Exit = true;

		// Banner and button colliders stay off for the whole exchange and come back on only if
		// banners remain.
		m_welcome.SetBannerColliderEnable(false);
		m_welcome.SetButtonColliderEnable(false);

		yield return new WaitForSeconds(0.2f);

		// フレンド承認の確認ダイアログの出力
		CommonDialog.Info dialog = new CommonDialog.Info();
		dialog.Buttons = new[]{ CommonDialog.ButtonId.NO, CommonDialog.ButtonId.YES };
		dialog.Title.Sentence = WebMasterData.Instance.GetMessage(151);
		dialog.Body.Sentence  = WebMasterData.Instance.GetMessage(152).Replace("{0}", m_welcome.GetSelectedName(m_selectedBannerNo));
		dialog.ButtonPushAutoClose = true;
		CommonDialog.Instance.Open(dialog);
		while (CommonDialog.Instance.IsOpen()) { yield return null; }

		CommonDialog.ButtonId button_id = CommonDialog.Instance.GetPushButton();
		switch (button_id) {
		case CommonDialog.ButtonId.YES:

			// フレンド承認WebAPIコール
			while (true) {
				WebAPIDone = false;
				WebAPIOk = false;

				if (Logined.Instance.IsLogined) {
					net.WebAPI.FriendRequest(new net.onComplete<net.ResponseFriendRequest>(FriendRequestCallback), m_welcome.GetSelectedUserId(m_selectedBannerNo));
				}else{
					WebAPIDone = true;
					WebAPIOk   = true;
				}

				while (!WebAPIDone) {
					yield return null;
				}

				if (WebAPIOk) {
					break;
				}
			}

			// フレンドを承認しましたダイアログ
			CommonDialog.Info c_dialog = new CommonDialog.Info();
			c_dialog.Title.Sentence = WebMasterData.Instance.GetMessage(153);
			c_dialog.Body.Sentence  = WebMasterData.Instance.GetMessage(154).Replace("{0}", m_welcome.GetSelectedName(m_selectedBannerNo));
			c_dialog.ButtonPushAutoClose = true;
			CommonDialog.Instance.Open(c_dialog);
			while (CommonDialog.Instance.IsOpen()) { yield return null; }

			// The entry is marked as selected and its banner hidden rather than removed, so the
			// other banners keep their indices.
			m_welcome.ModifySelectedData(m_selectedBannerNo);
			m_welcome.OffBanner(m_selectedBannerNo);
			m_welcome.ResetScrollView();
			break;
		}

		// A NO answer also reaches this check; while banners remain, colliders and input are
		// restored.
		if (m_welcome.IsNoneData()) {
			StartCoroutine(NoneDataDialog());
		}else{
			m_welcome.SetBannerColliderEnable(true);
			m_welcome.SetButtonColliderEnable(true);
			Exit = false;
		}
	}

	IEnumerator NoneDataDialog() {
		// Waits briefly before showing the dialog; once it closes, MoveBack sends the player to
		// News.
		yield return new WaitForSeconds(0.15f);

		CommonDialog.Info dialog = new CommonDialog.Info();
		dialog.Title.Sentence = WebMasterData.Instance.GetMessage(155);
		dialog.Body.Sentence  = WebMasterData.Instance.GetMessage(156);
		dialog.ButtonPushAutoClose = true;
		CommonDialog.Instance.Open(dialog);
		while (CommonDialog.Instance.IsOpen()) { yield return null; }

		MoveBack();
	}

	void FriendRequestCallback(net.ResponseFriendRequest response, int error_code) {
		print("---ResponseFriendRequest: err=" + error_code + " statusCode=" +  response.statusCode + " state=" + response.state);
		if (error_code == 0 && response.statusCode == 0) {
			WebAPIOk = true;
			WebAPIDone = true;
		} else {
			WebApiErrorDialogCommand.Instance.SetRetryAction( new System.Action(RetryCallback));
			WebApiErrorDialogCommand.Instance.SetCloseAction( new System.Action(RetryCallback));
		}
	}

	void RetryCallback() {
		drop.Web.SetRetryMode(true);
		WebAPIDone = true;
	}
}
