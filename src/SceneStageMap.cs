/*
 * Stage map scene that fades in when a scene manager exists and can reload itself on request.
 */
using UnityEngine;

public class SceneStageMap : MonoBehaviour
{       
    private ss_SceneManager     m_scene_mana;

    //============================================================
    //  描画処理
    //============================================================

    //--------------------
    // 生成
    //--------------------
    private void Awake()
    {
        m_scene_mana = FindObjectOfType(typeof(ss_SceneManager)) as ss_SceneManager;
    }

    //--------------------
    // 開始
    //--------------------
	private void Start()
    {
        if (m_scene_mana != null) {
            ss_uo.FadeIn();
        }
    }

    //--------------------
    // 毎フレーム
    //--------------------
    private void Update()
    {
    }

    //--------------------
    // 毎固定フレーム
    //--------------------
    private void FixedUpdate()
    {
    }

    //--------------------
    // 毎遅延フレーム
    //--------------------
    private void LateUpdate()
    {
    }


    /* ============================================================ */
    /*  リトライ                                                    */
    /* ============================================================ */
    // リロード
    public void ResetScene()
    {
        // Reloads only when a scene manager is present and not busy, so presses during a
        // transition are ignored.
        if (m_scene_mana != null) {
            if (!m_scene_mana.IsBusy()) {
                m_scene_mana.ReloadScene();
            }
        }
    }

}
