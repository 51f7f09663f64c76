/*
 * Fades in, then waits for Decide on the system pad. The first press after the fade clears
 * m_ready, so later presses are ignored, then the scene fades out and loads StorySelect as a root
 * scene. GalleryID is static, so it is set before this scene loads.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// ギャラリーパネル開放: タップでストーリー選択へ戻る
/// </summary>
public class OpenPanelMain : MonoBehaviour
{
	/// <summary>開放するギャラリーID (パズル結果から渡される)</summary>
	public static string GalleryID;

	// -------------------- private --------------------

	private ss_SceneManager		m_scene_mana;
	private ss_SystemPad		m_pad;

	/// <summary>
	/// m_ready stays false during the fade-in, so a press then is not taken.
	/// </summary>
	private bool				m_ready;

	//============================================================
	//  描画処理
	//============================================================

	//--------------------
	// 生成
	//--------------------
	private void Awake()
	{
		m_scene_mana = FindObjectOfType(typeof(ss_SceneManager)) as ss_SceneManager;
		m_pad = ss_uo.GetPad();
	}

	//--------------------
	// 開始
	//--------------------
	private void Start()
	{
		StartCoroutine(StartScene());
	}

	private IEnumerator StartScene()
	{
		ss_uo.FadeIn();
		while (ss_uo.IsFade())
		{
			yield return null;
		}
		m_ready = true;
	}

	//--------------------
	// 毎フレーム
	//--------------------
	private void Update()
	{
		if (m_ready && m_pad.CheckTrigger(ss_PadButtonEx.Decide))
		{
			m_ready = false;
			StartCoroutine(NextScene());
		}
	}

	//--------------------
	// ストーリー選択へ (ストーリーのステージから戻る時と同じくルートとして)
	//--------------------
	private IEnumerator NextScene()
	{
		ss_uo.Fade();
		while (ss_uo.IsFade())
		{
			yield return null;
		}
		// The result of LoadSceneRoot is not checked.
		m_scene_mana.LoadSceneRoot("StorySelect");
	}
}
