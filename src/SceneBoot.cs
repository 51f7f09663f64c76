/*
 * Boot scene that checks the Android external storage write permission. Without the permission,
 * UnpermitRoot is shown and PushOK quits the app. With it, the screen fades and the following
 * Update asks the scene manager for the next scene once.
 */
using UnityEngine;
using System.Collections;

public class SceneBoot : MonoBehaviour
{
    public GameObject   UnpermitRoot;
    public AudioClip    SE_OK;

    // -------------------- private --------------------

    private ss_SceneManager     m_scene_mana;

    private bool                m_scene_next;

    // Debug
    public bool DisableSoundInstance = true;

    //============================================================
    //  描画処理
    //============================================================
    
    //--------------------
    // 生成
    //--------------------
    private void Awake()
    {
        // When this is set, both ss_uo sound prefix fields are overwritten with a single space.
        if (DisableSoundInstance) {
            ss_uo.PRE_SOUND      = " ";
            ss_uo.PRE_SOUND_MANA = " ";
        }
        m_scene_mana = FindObjectOfType(typeof(ss_SceneManager)) as ss_SceneManager;
    }

    //--------------------
    // 開始
    //--------------------
    private void Start()
    {
        //--------------------
        // データ初期化
        //--------------------
        CharacterData Dummy_cd = CharacterData.Instance;


        //--------------------
        // 権限状態をチェック
        //--------------------
        if (!drop.Web.CheckSelfPermission( "android.permission.WRITE_EXTERNAL_STORAGE" )) {
            UnpermitRoot.SetActive( true );     // 権限外し中
        }
        else {
            ss_uo.GetFade().Fade(1);
            // The scene load is left to Update, which runs after Start.
            m_scene_next = true;
        }
    }
    
    //--------------------
    // 毎フレーム
    //--------------------
    private void Update()
    {
        //--------------------
        // 次シーンへ
        //--------------------
        if (m_scene_next) {
            m_scene_mana.LoadSceneNext();
            // Cleared at once so the next scene is requested only one time.
            m_scene_next = false;
        }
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


    //--------------------
    // ボタン押下（終了）
    //--------------------
    public void PushOK()
    {
        AudioSource audio = GetComponent<AudioSource>();
        audio.clip = SE_OK;
        audio.Play();

        StartCoroutine( AppClose() );
    }

    private IEnumerator AppClose()
    {
        // The one-second wait gives SE_OK time to play before Application.Quit.
        yield return new WaitForSeconds(1.0f);
        Application.Quit();             // 強制終了
    }

}
