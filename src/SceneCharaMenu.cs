/*
 * Runs the character menu scene. Start frees unused assets, re-anchors the grid viewport corners
 * and the listed anchors, and sets up the grid view. It then fades in when a scene manager exists,
 * opens header and footer, and starts the menu BGM. Each Push method asks the scene manager to
 * load one named character scene, and plays the OK sound only when that load is accepted.
 */
using UnityEngine;

public class SceneCharaMenu : MonoBehaviour {
	public	UIRoot	Root = null;
	public UIGrid Grid = null;
	public	Camera	GridCamera = null;
	public	UIViewport	GridViewport = null;
	public	Transform[]		AnchorArray = null;

	/// <summary>
	/// Null when no ss_SceneManager is in the scene; the fade-in is then skipped and every Push
	/// method does nothing.
	/// </summary>
	private	ss_SceneManager m_scene_mana = null;
	private	ss_SystemSound m_sound = null;

	// ------------------------------------------------
	// MonoBehaviour override
	// ------------------------------------------------
	// ----------------------------------------------------------------
	// Awake
	// ----------------------------------------------------------------
	void Awake()
	{	
		m_scene_mana = FindObjectOfType<ss_SceneManager> ();

		m_sound = ss_uo.GetSound ();
    }


	// ----------------------------------------------------------------
	// Start
	// ----------------------------------------------------------------
	void Start()
	{
		// In Unity, Resources.UnloadUnusedAssets runs asynchronously, and it is not waited on
		// here.
		Resources.UnloadUnusedAssets ();

		// 上下アンカーのオブジェクト用
		Common.BringAnchorPosY (Root, GridViewport.topLeft);
		Common.BringAnchorPosY (Root, GridViewport.bottomRight);

		// EditCamera ViewPort Setting.
		ScrollViewGrid.InitView (Grid.transform, GridCamera);

		// Null entries in AnchorArray are skipped; the others are anchored against this object's
		// own UIRoot.
		foreach (var tran in AnchorArray) {
			if (tran != null) {
				Common.BringAnchorPosY (GetComponent<UIRoot> (), tran);
			}
		}



		if (m_scene_mana != null) {
			ss_uo.FadeIn ();
		}

		Header.Instance.Open ();
		Footer.Instance.Open (true);

		ss_uo.GetSound ().PlayBgm ("MENU", false);
	}


	// ----------------------------------------------------------------
	// Update
	// ----------------------------------------------------------------
	void Update()
	{
	}


	// ----------------------------------------------------------------
	// FixedUpdate
	// ----------------------------------------------------------------
	void FixedUpdate ()
	{
	}

	// ----------------------------------------------------------------
	// LateUpdate
	// ----------------------------------------------------------------
	void LateUpdate ()
	{
	}


	// ----------------------------------------------------------------
	// チーム選択シーンへ
	// ----------------------------------------------------------------
	public void PushTeam ()
	{
		// When LoadSceneNextAdd returns false, the menu stays as it is with no sound; every button
		// below follows the same pattern.
		if (m_scene_mana != null && m_scene_mana.LoadSceneNextAdd ("CharaTeam")) {
			m_sound.PlaySe ("SE_OK");
		}
	}

	// ----------------------------------------------------------------
	// 特訓シーンへ
	// ----------------------------------------------------------------
	public void PushLesson ()
	{
		if (m_scene_mana != null && m_scene_mana.LoadSceneNextAdd ("CharaLesson")) {
			m_sound.PlaySe ("SE_OK");
		}
	}

	// ----------------------------------------------------------------
	// 進化合成シーンへ
	// ----------------------------------------------------------------
	public void PushEvolution ()
	{
		if (m_scene_mana != null && m_scene_mana.LoadSceneNextAdd ("CharaEvolution")) {
			m_sound.PlaySe ("SE_OK");
		}
	}

	// ----------------------------------------------------------------
	// 売却シーンへ
	// ----------------------------------------------------------------
	public void PushSale ()
	{
		if (m_scene_mana != null && m_scene_mana.LoadSceneNextAdd ("CharaSale")) {
			m_sound.PlaySe ("SE_OK");
		}
	}

	// ----------------------------------------------------------------
	// 一覧シーンへ
	// ----------------------------------------------------------------
	public void PushList ()
	{
		if (m_scene_mana != null && m_scene_mana.LoadSceneNextAdd ("CharaList")) {
			m_sound.PlaySe ("SE_OK");
		}
	}

	// ----------------------------------------------------------------
	// 図書館シーンへ
	// ----------------------------------------------------------------
	public void PushBook ()
	{
		if (m_scene_mana != null && m_scene_mana.LoadSceneNextAdd ("CharaBook")) {
			m_sound.PlaySe ("SE_OK");
		}
	}
}
