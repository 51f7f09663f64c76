/*
 * Runs a test login screen that shows the saved user data, sends a login request with either a
 * saved or a preset ID, and waits for the result. Start loads the saved data, puts the saved login
 * ID into the input field and hides LoginedObj. Both login buttons clear the shared login flag and
 * then restart WaitLogin. WaitLogin waits for that flag, asks for the profile and waits for
 * UserProfileCallback to set get_login_name. It then refreshes the label, requests master data and
 * finally shows LoginedObj.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// ログインテスト
/// </summary>
public class SceneLoginTest : MonoBehaviour
{
    /// <summary>
    /// PushLogin picks an entry by the pressed button's sibling index, so it needs at least as many
    /// entries as there are sibling buttons.
    /// </summary>
    public string[] DebugLoginId;

    ss_SceneManager m_scene_mana;

    public UILabel  LabelInfo;
    public UIInput  InputUserId;

    public GameObject LoginedObj;       // ログイン済み

    void Awake()
    {
        // This can be null when the scene runs on its own, so Start and PushBack both check it
        // before use.
        m_scene_mana = Object.FindObjectOfType<ss_SceneManager>();
    }

    void Start()
    {
        // 初期データ読み込み
        PushLoad();

        // This runs after PushLoad, so the field shows the login ID that was just read from
        // storage.
        InputUserId.value = UserPrefs.Instance.User.LoginId;
        LoginedObj.SetActive(false);

        if (m_scene_mana != null) {
            ss_uo.FadeIn();
        }
    }

    //-------------------------------------

    void Update()
    {

    }

    void FixedUpdate()
    {
    }

    void LateUpdate()
    {
    }

    void UpdateSaveInfo()
    {
        UserData data = UserPrefs.Instance.User;

        string txt = "LoginID : " + data.LoginId;
        txt += "\nUserID : " + data.UserId;
        txt += "\nName : " + data.Profile.name;
        // The label ends with the stored date, so the effect of Save, Load and Delete can be seen
        // at once.
        txt += "\n" + UserPrefs.Instance.GetDate().ToString();

        LabelInfo.text = txt;
    }

    // -------------------------------------

    /// <summary>
    ///  ログイン
    /// </summary>
    public void PushLoginSaveId()
    {
        // The flag is reset before the request so that WaitLogin waits for this login and not for
        // one that finished earlier.
        Logined.Instance.IsLogined = false;
        LoginedObj.SetActive(false);

        WebApiBase api = GetComponent<WebApiBase>();
        if (api != null) {
            // An empty saved ID sends nothing and starts no wait.
            if (!string.IsNullOrEmpty(UserPrefs.Instance.User.LoginId)) {
                api.PushTest(UserPrefs.Instance.User.LoginId);
                // Stopping first keeps a single WaitLogin running, so pressing again restarts the
                // wait instead of stacking a second one.
                StopAllCoroutines();
                StartCoroutine(WaitLogin());
            }
        }
    }

    public void PushLogin(GameObject obj)
    {
        Logined.Instance.IsLogined = false;
        LoginedObj.SetActive(false);

        WebApiBase api = GetComponent<WebApiBase>();
        if (api != null) {
            // For example, the third button under its parent has sibling index 2 and sends
            // DebugLoginId[2].
            string id = DebugLoginId[obj.transform.GetSiblingIndex()];
            api.PushTest(id);
            StopAllCoroutines();
            StartCoroutine(WaitLogin());
        }
    }

    /// <summary>
    /// UserProfileCallback sets this and WaitLogin polls it; it is cleared before each profile
    /// request.
    /// </summary>
    bool get_login_name;

    IEnumerator WaitLogin()
    {
        // This polls once per frame and has no timeout, so the coroutine waits until the flag is
        // set or the coroutine is stopped.
        while (!(Logined.Instance.IsLogined)) {
            yield return null;
        }

        // ユーザープロフィール取得(本来はplayerprefのデータ)
        {
            get_login_name = false;
            net.WebAPI.UserProfile(new net.onComplete<net.ResponseUserProfile>(UserProfileCallback));
            while (!get_login_name) {
                yield return null;
            }
            UpdateSaveInfo();
        }

        // マスターデータリクエスト
        WebMasterData.Instance.RequestGetList(null);    // nullの場合は、ローカルに保存データを使う

        LoginedObj.SetActive(true);
    }

    public void UserProfileCallback(net.ResponseUserProfile response, int error_code)
    {
        // error_code is not checked here, so the flag is set and the wait ends whatever the
        // response.
        UserPrefs.Instance.WebSetProfileInfo(response.profile);
        get_login_name = true;
    }

    // -------------------------------------

    /// <summary>
    /// データ保存
    /// </summary>
    public void PushSave()
    {
        UserPrefs.Instance.Save();

        UpdateSaveInfo();
    }

    /// <summary>
    /// データ読み込み
    /// </summary>
    public void PushLoad()
    {
        UserPrefs.Instance.Load();

        UpdateSaveInfo();
    }

    /// <summary>
    /// データ削除
    /// </summary>
    public void PushDelete()
    {
        UserPrefs.Instance.DeleteAll();

        UpdateSaveInfo();
    }

    /// <summary>
    /// 戻る
    /// </summary>
    public void PushBack()
    {
        if (m_scene_mana != null) {
            m_scene_mana.LoadSceneBack();
        }
    }

    public void InputLoginId(UILabel label)
    {
        // The value is kept in memory only until PushSave stores it, and PushLoginSaveId reads it
        // from here.
        UserPrefs.Instance.User.LoginId = label.text;
    }

    //=========================================
}
