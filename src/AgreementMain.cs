/*
 * Screen listing agreement documents. After a fade-in, each button plays a sound and opens a page
 * under the web base URL in the shared WebViewManager, showing viewObj with it; the close button
 * hides both. The Exit flag gates every button: it starts true, is cleared once StartScene's
 * fade-in ends, and is set again when ExitScene begins, so taps during either fade are ignored.
 * ExitScene closes the header and footer and returns to the previous scene.
 */
using UnityEngine;
using System.Collections;

public class AgreementMain : MonoBehaviour {

	public UIRoot UiRoot;
	public GameObject viewObj;
	public WebViewManager WebView;
	public Transform[] AnchorObj;

	string BaseURL;
	ss_SceneManager SceneMana;
	/// <summary>
	/// True until the fade-in finishes and again from the start of the fade-out; every Push handler
	/// returns early while it is set, so PushBackButton starts ExitScene only once.
	/// </summary>
	bool Exit = true;

	// Use this for initialization
	void Awake() {
		SceneMana = FindObjectOfType<ss_SceneManager>();
		SetAnchorObj();
		viewObj.SetActive(false);
	}

	void Start() {
		Resources.UnloadUnusedAssets();

		// header,footer
		Header.Instance.Open();
		Footer.Instance.Open(true);
		WebView.Init();

		BaseURL = drop.Web.GetWebBaseUrl();

		StartCoroutine(StartScene());
	}

	IEnumerator StartScene() {
		ss_uo.FadeIn();
		while (ss_uo.IsFade()) {
			yield return null;
		}
		Exit = false;
	}

	// AspectSize対応
	void SetAnchorObj() {
		for (int i = 0; i < AnchorObj.Length; i++) {
			Common.AspectAnchorPosY(UiRoot, AnchorObj[i]);
		}
	}

	// Update is called once per frame
	void Update() {
		// Webview エラー時閉じる
		if(WebView.ErrorDialogActive) {
			viewObj.SetActive(false);	// webviewが開いたままだとこちらが操作できないため、ここで閉じる
			// Init runs on every frame in which ErrorDialogClicked reads true, resetting the web
			// view once the error dialog is clicked; viewObj stays hidden for as long as the
			// dialog is active.
			if(WebView.ErrorDialogClicked) {
				WebView.Init();
			}
		}
	}

	IEnumerator ExitScene() {
		Exit = true;
		ss_uo.Fade();
		while (ss_uo.IsFade()) {
			yield return null;
		}
		Header.Instance.Close();
		Footer.Instance.Close();
		SceneMana.LoadSceneBack();
	}

	// ボタン処理
	public void PushBackButton() {
		if (Exit) {
			return;
		}
		else {
			ss_uo.GetSound().PlaySe("SE_CANCEL");
			StartCoroutine(ExitScene());
		}
	}
	public void PushUserPolicy() {
		if (Exit) {
			return;
		} else {
			print("PushUserPolicy");
			ss_uo.GetSound().PlaySe("SE_TAP");
			WebView.gameObject.SetActive(true);
			// The page path is appended to BaseURL, which Start reads once; the other open
			// handlers differ only in the page name.
			WebView.Open(BaseURL + "/agreement/Terms_of_Use.html");
			viewObj.SetActive(true);
		}
	}
	public void PushCopyright() {
		if (Exit) {
			return;
		} else {
			print("PushCopyright");
			ss_uo.GetSound().PlaySe("SE_TAP");
			WebView.gameObject.SetActive(true);
			WebView.Open(BaseURL + "/agreement/Copyright.html");
			viewObj.SetActive(true);
		}
	}
	public void PushPersonalInfo() {
		if (Exit) {
			return;
		} else {
			print("PushPersonalInfo");
			ss_uo.GetSound().PlaySe("SE_TAP");
			WebView.gameObject.SetActive(true);
			WebView.Open(BaseURL + "/agreement/Privacy_policy.html");
			viewObj.SetActive(true);
		}
	}
	public void PushSettlement() {
		if (Exit) {
			return;
		} else {
			print("PushSettlement");
			ss_uo.GetSound().PlaySe("SE_TAP");
			WebView.gameObject.SetActive(true);
			WebView.Open(BaseURL + "/agreement/Act_on_settlement.html");
			viewObj.SetActive(true);
		}
	}
	public void PushCommercial() {
		if (Exit) {
			return;
		} else {
			print("PushCommercial");
			ss_uo.GetSound().PlaySe("SE_TAP");
			WebView.gameObject.SetActive(true);
			WebView.Open(BaseURL + "/agreement/Act_on_Specified_Commercial_Transactions.html");
			viewObj.SetActive(true);
		}
	}

	public void PushClose() {
		if (Exit) {
			return;
		} else {
			print("PushClose");
			ss_uo.GetSound().PlaySe("SE_CANCEL");
			WebView.Close();
			WebView.gameObject.SetActive(false);
			viewObj.SetActive(false);
		}
	}
}
