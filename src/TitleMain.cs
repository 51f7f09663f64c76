/*
 * Fades the title in, then on the decide button fetches the user profile, resends it until a reply
 * succeeds, fades out and loads the next scene. m_ready is the only gate on input between these
 * steps.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// タイトル: タップでユーザープロフィールを受け取り、ログインボーナスへ
/// </summary>
public class TitleMain : MonoBehaviour
{
    // -------------------- private --------------------

    private ss_SceneManager     m_scene_mana;
    private ss_SystemPad        m_pad;

    /// <summary>
    /// True only from the end of the fade-in until the first accepted press, so input before the
    /// screen is shown is ignored and NextScene starts once.
    /// </summary>
    private bool                m_ready;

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
            // Cleared before the coroutine starts, so a press in a later frame cannot start a
            // second NextScene.
            m_ready = false;
            StartCoroutine(NextScene());
        }
    }

    //--------------------
    // ユーザープロフィール取得 (失敗はエラーダイアログのリトライで送り直す) の後にログインボーナスへ
    //--------------------
    private IEnumerator NextScene()
    {
        UserPrefs prefs = UserPrefs.Instance;
        // On error the callback returns with Done unset; Done is set when the error dialog's retry
        // or close is pressed, with Ok still false, so either button sends the request again.
        do
        {
            prefs.WebAPIUserProfile();
            while (!prefs.UserProfileCallbackDone)
            {
                yield return null;
            }
        } while (!prefs.UserProfileCallbackOk);

        ss_uo.Fade();
        while (ss_uo.IsFade())
        {
            yield return null;
        }
        m_scene_mana.LoadSceneNext();
    }
}
