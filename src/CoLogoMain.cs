/*
 * Plays the startup sequence as one coroutine after the fade-in: download the base URL, boot,
 * create an account or log in, fetch the master data list, then fade out and load the next scene.
 * Each network step goes through Request, which sends and then waits on two flags that the
 * callbacks set. A failed step waits until the error dialog's retry or close action runs, then
 * sends again, so the sequence moves on only after each step succeeds. A first run makes its UUID
 * on the device and saves it with the server's IDs once creation succeeds.
 */
using UnityEngine;
using System.Collections;
using net;

/// <summary>
/// 起動ロゴ: サーバー設定、起動確認、アカウント作成またはログイン、マスターデータ取得の後に次のシーンへ
/// </summary>
public class CoLogoMain : MonoBehaviour
{
    /// <summary>初回起動で作るアカウントの名前</summary>
    public string DefaultName = "Player";

    // -------------------- private --------------------

    private ss_SceneManager     m_scene_mana;

    /// <summary>
    /// Request clears both flags before each send. m_done ends the wait for one attempt, and m_ok
    /// ends the retry loop, so a done but not ok attempt is sent again.
    /// </summary>
    private bool                m_done;
    private bool                m_ok;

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
        // 保存済みのマスターデータ (エラーダイアログの文言) を先に読む
        WebMasterData.Instance.RequestGetList(null);
        StartCoroutine(StartScene());
    }

    private IEnumerator StartScene()
    {
        ss_uo.FadeIn();
        while (ss_uo.IsFade())
        {
            yield return null;
        }

        yield return StartCoroutine(Request(() => drop.Web.DownloadBaseUrl(ConfigCallback)));
        yield return StartCoroutine(Request(() => WebAPI.AccountBoot(AccountBootCallback)));

        UserData user = UserPrefs.Instance.User;
        if (string.IsNullOrEmpty(user.UUId))
        {
            string uuid = System.Guid.NewGuid().ToString();
            // The UUID is made once, outside Request, and the lambda captures it, so every retry
            // sends the same UUID and the callback saves that one.
            yield return StartCoroutine(Request(() => WebAPI.AccountCreate((res, err) => AccountCreateCallback(res, err, uuid), uuid, DefaultName)));
        }
        else
        {
            yield return StartCoroutine(Request(() => WebAPI.AccountLogin((res, err) => Result(err), user.UUId, user.AccountId, drop.Web.GetDeviceToken())));
        }
        // This is set only after creation or login has succeeded, since Request returns only after
        // a successful response.
        Logined.Instance.IsLogined = true;

        // The earlier call in Start passes no callback and is not waited on; this call is waited
        // on and retried like the others.
        yield return StartCoroutine(Request(() => WebMasterData.Instance.RequestGetList(Result)));

        ss_uo.Fade();
        while (ss_uo.IsFade())
        {
            yield return null;
        }
        m_scene_mana.LoadSceneNext();
    }

    //--------------------
    // 通信 (失敗はエラーダイアログのリトライで送り直す)
    //--------------------
    private IEnumerator Request(System.Action send)
    {
        do
        {
            m_done = false;
            m_ok = false;
            send();
            while (!m_done)
            {
                yield return null;
            }
        } while (!m_ok);
    }

    /// <summary>
    /// On an error, m_done stays false, so Request keeps waiting until the dialog calls
    /// RetryCallback. Retry and close both lead to a resend.
    /// </summary>
    private void Result(int error_code)
    {
        if (error_code != 0)
        {
            WebApiErrorDialogCommand.Instance.SetRetryAction(RetryCallback);
            WebApiErrorDialogCommand.Instance.SetCloseAction(RetryCallback);
            return;
        }
        m_ok = true;
        m_done = true;
    }

    private void RetryCallback()
    {
        // m_ok stays false, so the do-while in Request sends the same request again with drop.Web
        // in retry mode.
        drop.Web.SetRetryMode(true);
        m_done = true;
    }

    private void ConfigCallback(int error_code)
    {
        // The config download has no dialog of its own.
        if (error_code != 0)
        {
            CommonDialog.Instance.OpenWebAPIError(error_code, 0);
        }
        Result(error_code);
    }

    private void AccountBootCallback(ResponseAccountBoot response, int error_code)
    {
        if (error_code == 0)
        {
            // The versions from the boot response are stored before the login and master data
            // requests that follow.
            drop.Web.SetAssetVersion(response.resVersion);
            drop.Web.SetMasterVersion(response.masterVersion);
        }
        Result(error_code);
    }

    private void AccountCreateCallback(ResponseAccountCreate response, int error_code, string uuid)
    {
        if (error_code == 0)
        {
            UserData user = UserPrefs.Instance.User;
            user.UUId = uuid;
            user.AccountId = response.accountId;
            user.UserId = response.userId.ToString();
            UserPrefs.Instance.Save();
        }
        Result(error_code);
    }
}
