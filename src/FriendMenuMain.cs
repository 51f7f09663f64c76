/*
 * Runs the friend menu screen. Awake positions the anchored objects; Start opens the header and
 * footer, sets up the banner scroll view and fades in, and input unlocks only when the fade-in
 * ends. Each button handler plays a sound and starts ExitScene, which fades out, closes the header
 * and footer and loads the next scene. For the three routes into FriendSelect it first sets
 * FriendMain.ExecMode. The Exit flag is the shared lock: it starts true, StartScene clears it
 * after the fade-in and ExitScene sets it again, so taps during either fade are ignored.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FriendMenuMain : MonoBehaviour {
	// 外部参照オブジェクト
	public UIRoot UiRoot;

	// 非同期で読み込みが必要なオブジェクト
	public Transform[] 	AnchorObj;
	public Transform	BannerGrid;
	public Camera 		ViewCamera;

	/// <summary>
	/// Looked up once in Awake; when no scene manager exists, each exit loads its scene directly by
	/// name instead.
	/// </summary>
	private ss_SceneManager m_scene_mana = null;

	enum NextScene {
		Back,
		Goodbye,
		Search,
		Petition,
		Request,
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
		ScrollViewGrid.InitView(BannerGrid, ViewCamera);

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
			Vector3 pos = AnchorObj[i].localPosition;
			// Only the y coordinate is recalculated through Common.CalcAnchorPos against UiRoot; x
			// and z keep their authored values.
			pos.y = Common.CalcAnchorPos(UiRoot, pos.y);
			AnchorObj[i].localPosition = pos;
		}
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
		// Set before the fade starts, so a second tap during the fade-out cannot start another
		// exit.
		Exit = true;

		ss_uo.Fade();
		while(ss_uo.IsFade()) { yield return null; }

		Header.Instance.Close();
		Footer.Instance.Close();

		switch (next_scene) {
		case NextScene.Back:
			// A UnityEngine.Object converts to false both when null and when destroyed, so either
			// case takes the direct-load fallback.
			if (m_scene_mana) {
				m_scene_mana.LoadSceneBack();
			}else{
				UnityEngine.SceneManagement.SceneManager.LoadScene("Boot");
			}
			break;
		case NextScene.Goodbye:
			// Goodbye, Petition and Request all load FriendSelect and differ only in the ExecMode
			// written here; it is a static, so the value outlives this scene.
			FriendMain.ExecMode = FriendMain.ExecModeT.Goodbye;
			if (m_scene_mana) {
 				m_scene_mana.LoadSceneNextAdd("FriendSelect");
			}else{
				UnityEngine.SceneManagement.SceneManager.LoadScene("FriendSelect");
			}
			break;
		// Search leaves ExecMode unchanged and loads its own scene.
		case NextScene.Search:
			if (m_scene_mana) {
				m_scene_mana.LoadSceneNextAdd("FriendSearch");
			}else{
				UnityEngine.SceneManagement.SceneManager.LoadScene("FriendSearch");
			}
			break;
		case NextScene.Petition:
			FriendMain.ExecMode = FriendMain.ExecModeT.Petition;
			if (m_scene_mana) {
				m_scene_mana.LoadSceneNextAdd("FriendSelect");
			}else{
				UnityEngine.SceneManagement.SceneManager.LoadScene("FriendSelect");
			}
			break;
		case NextScene.Request:
			FriendMain.ExecMode = FriendMain.ExecModeT.Request;
			if (m_scene_mana) {
				m_scene_mana.LoadSceneNextAdd("FriendSelect");
			}else{
				UnityEngine.SceneManagement.SceneManager.LoadScene("FriendSelect");
			}
			break;
		}
	}

	/// <summary>
	/// The back route goes through MoveBack, which plays the cancel sound rather than the tap sound
	/// the other buttons use.
	/// </summary>
	public void OnClickBackButton() {
		if (Exit) {
			return;
		}
		MoveBack();
	}

	public void OnClickGoodbye() {
		if (Exit) {
			return;
		}
		ss_uo.GetSound().PlaySe("SE_TAP");
		StartCoroutine(ExitScene(NextScene.Goodbye));
	}

	public void OnClickSearch() {
		if (Exit) {
			return;
		}
		ss_uo.GetSound().PlaySe("SE_TAP");
		StartCoroutine(ExitScene(NextScene.Search));
	}

	public void OnClickPetition() {
		if (Exit) {
			return;
		}
		ss_uo.GetSound().PlaySe("SE_TAP");
		StartCoroutine(ExitScene(NextScene.Petition));
	}

	public void OnClickRequest() {
		if (Exit) {
			return;
		}
		ss_uo.GetSound().PlaySe("SE_TAP");
		StartCoroutine(ExitScene(NextScene.Request));
	}
}
