/*
 * Runs the friend search screen. It shows the player's own user code, takes a numeric code typed
 * by the player and, when search is pressed, asks the server for that user. It then moves to
 * FriendSelect in SearchResult mode. The typed code and the server's state reach the next scene
 * through static fields of FriendSearchResult, and the found profile is stored through
 * FriendData.SetFriendListFromResponse. Exit locks input until the fade-in ends and again for the
 * whole search and exit.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FriendSearch : MonoBehaviour {
	// 外部参照オブジェクト
	public UIRoot UiRoot;

	// 非同期で読み込みが必要なオブジェクト
	public UILabel Text1;
	public UILabel YourIdValue;
	public UILabel Text2;
	public Transform[] AnchorObj;

	private ss_SceneManager m_scene_mana = null;

	bool WebAPIDone;
	bool WebAPIOk;

	enum NextScene {
		Back,
		SearchResult,
	}

	// 動作モード
	bool Exit = true;

	void Awake() {
		m_scene_mana = (ss_SceneManager)FindObjectOfType(typeof(ss_SceneManager));
		SetAnchorObj();
	}

	void Start() {
		Resources.UnloadUnusedAssets();

		Header.Instance.Open();
		Footer.Instance.Open(true);

		MakeDialog();

		StartCoroutine(StartScene());
    }

	IEnumerator StartScene() {
		ss_uo.FadeIn();
		while(ss_uo.IsFade()) { yield return null; }

		Exit = false;
	}

	// アンカーの設定
	void SetAnchorObj() {
		for (int i = 0; i < AnchorObj.Length; i++) {
			Vector3    pos = AnchorObj[i].localPosition;
			pos.y = Common.CalcAnchorPos(UiRoot, pos.y);
			AnchorObj[i].localPosition = pos;
		}
	}

	void MakeDialog() {
		Text1.text = WebMasterData.Instance.GetMessage(145);

		// Kept when not logged in; when logged in, message 146 has its {0} replaced by the
		// player's user code.
		string user_id = "【123456789012】";
		if (Logined.Instance.IsLogined) { 
			user_id = WebMasterData.Instance.GetMessage(146).Replace("{0}", UserPrefs.Instance.User.Profile.userCode);
		}
		YourIdValue.text = user_id;

		Text2.text = WebMasterData.Instance.GetMessage(147);
	}

	void Update() {
		if (Exit) {
			return;
		}
	}

	void MoveBack() {
		ss_uo.GetSound().PlaySe("SE_CANCEL");
		StartCoroutine(ExitScene(NextScene.Back));
	}

	IEnumerator ExitScene(NextScene next_scene) {
		Exit = true;

		ss_uo.Fade();
		while(ss_uo.IsFade()) { yield return null; }

		Header.Instance.Close();
		Footer.Instance.Close();

		switch (next_scene) {
			case NextScene.Back:
				if (m_scene_mana) {
					m_scene_mana.LoadSceneBack();
				}else{
					UnityEngine.SceneManagement.SceneManager.LoadScene("Boot");
				}
				break;
			case NextScene.SearchResult:
				FriendMain.ExecMode = FriendMain.ExecModeT.SearchResult;
 				if (m_scene_mana) {
 					m_scene_mana.LoadSceneNextAdd("FriendSelect");
				}else{
 					UnityEngine.SceneManagement.SceneManager.LoadScene("FriendSelect");
 				}
				break;
 		}
 	}

	public void OnClickBackButton() {
		if (Exit) {
 			return;
 		}
		MoveBack();
	}

	public void OnClickSearchButton() {
		if (Exit) {
 			return;
 		}
 		ss_uo.GetSound().PlaySe("SE_OK");
		StartCoroutine(ClickSearch());
	}

	IEnumerator ClickSearch() {
		Exit = true;

		// Repeats until a request succeeds. On an error, the dialog's retry and close actions both
		// end the wait without setting WebAPIOk, so the request is sent again.
		while (true) {
			WebAPIDone = false;
			WebAPIOk = false;

			// Without a login no request is sent and the loop ends at once, leaving the static
			// search values as they were.
			if (Logined.Instance.IsLogined) {
				// The code is sent as text; if nothing valid was ever entered, FriendUserCode
				// still holds its earlier value, which starts at 0.
				net.WebAPI.FriendSearch(new net.onComplete<net.ResponseFriendSearch>(FriendSearchCallback),FriendSearchResult.FriendUserCode.ToString());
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

		StartCoroutine(ExitScene(NextScene.SearchResult));
	}

	void FriendSearchCallback(net.ResponseFriendSearch response, int error_code) {
		print("---ResponseFriendSearch: err=" + error_code + " statusCode=" +  response.statusCode);
		if (error_code == 0 && response.statusCode == 0) {
			List<net.OtherProfileInfo> otherProfiles = new List<net.OtherProfileInfo> ();
			// Only state 1 adds the returned profile, and any other state stores an empty list;
			// the raw state is kept in SearchResult for the next scene.
			if(response.state == 1) {
				otherProfiles.Add (response.otherProfile);
			}
			FriendData.SetFriendListFromResponse(otherProfiles);

			FriendSearchResult.SearchResult = response.state;

			WebAPIDone = true;
			WebAPIOk = true;
		} else {
			// Neither flag is set here; the wait in ClickSearch ends only when the error dialog
			// calls RetryCallback.
			WebApiErrorDialogCommand.Instance.SetRetryAction( new System.Action(RetryCallback));
			WebApiErrorDialogCommand.Instance.SetCloseAction( new System.Action(RetryCallback));
		}
	}

	void RetryCallback() {
		drop.Web.SetRetryMode(true);
		WebAPIDone = true;
	}

	public void OnInputArea(UILabel label) {
		ss_uo.GetSound().PlaySe("SE_TAP");
		long userCodeInput = 0;
		// Input "123" stores 123. Text that is not a whole number, such as an empty field or
		// letters, clears the label and keeps the previously stored code.
		if (long.TryParse(label.text, out userCodeInput) == true) {
			FriendSearchResult.FriendUserCode = userCodeInput;
		} else {
			label.text = string.Empty;
		}
	}
}
