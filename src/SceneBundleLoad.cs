/*
 * Asset bundle download screen, run as a state machine stepped in Update. SelectDownload moves
 * NONE to DL_START, which waits for the loader to be ready, starts the download and shows the
 * progress window. DL_WAIT mirrors the download rate on a gauge and a counter until the loader
 * finishes. DL_FINISH plays a completion sound, and LateUpdate then waits for the decide button
 * before loading the next scene. Cache clearing is only accepted while idle.
 */
using UnityEngine;

public class SceneBundleLoad : MonoBehaviour
{       
    private enum Phase
    {
        NONE,
        DL_START,
        DL_WAIT,
        DL_FINISH,
    }

    public GameObject           RootButton;

    public UISprite             WindowDl;
    public UILabel              LabelStep;
    public UILabel              LabelMessage;
    public ss_ManageValueCounter CounterDl;
    public ss_ManageValueGauge  GaugeDl;

    /// <summary>
    /// Full scale of the progress display: the rate is requested on a 0 to 100 scale, and the gauge
    /// is set up with this maximum.
    /// </summary>
    private const int           DL_RATE_GAUGE = 100;
    
    // -------------------- private --------------------

    private Phase               m_phase;
    /// <summary>
    /// Last rate displayed; it starts at 0, so the first update happens once the rate rises above
    /// 0.
    /// </summary>
    private int                 m_dl_rate;

    private ss_SceneManager     m_scene_mana;
    private ss_SystemPad        m_pad;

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
        if (m_scene_mana != null) {
            ss_uo.FadeIn();
        }
    }

    //--------------------
    // 毎フレーム
    //--------------------
    private void Update()
    {
        if (m_phase == Phase.DL_START) {
            // Keeps calling StartDownloadVersion every frame until the loader reports ready; the
            // actual download waits until then.
            if (!AssetBundleLoader.Instance.IsReady()) {
                AssetBundleLoader.Instance.StartDownloadVersion();
                return;
            }

            // The result of CheckVersion is passed on as StartDownload's force flag.
            bool forceDownload = AssetBundleLoader.Instance.CheckVersion();
            AssetBundleLoader.Instance.StartDownload( forceDownload );

            RootButton.SetActive( false );
            WindowDl.gameObject.SetActive( true );

            CounterDl.Setup( 0 );
            GaugeDl.Setup( SceneBundleLoad.DL_RATE_GAUGE, 0 );

            LabelStep.text = AssetBundleLoader.Instance.GetDownloadStep() + " / " + 
                             AssetBundleLoader.Instance.GetDownloadStepMax();

            m_phase = Phase.DL_WAIT;
        }
        else if (m_phase == Phase.DL_WAIT)
        {
            int dl_rate = AssetBundleLoader.Instance.GetDownloadRate( SceneBundleLoad.DL_RATE_GAUGE );
            // Gauge and counter change only when the rate changes; while the gauge is still
            // moving, SetValue gets the extra argument 20.
            if (m_dl_rate != dl_rate) {
                if (GaugeDl.IsBusy()) {
                    GaugeDl.SetValue( dl_rate, 20 );
                }
                else {
                    GaugeDl.SetValue( dl_rate );
                }
                CounterDl.SetValue( dl_rate, GaugeDl.GetSpeed() );

                LabelStep.text = AssetBundleLoader.Instance.GetDownloadStep() + " / " + 
                                 AssetBundleLoader.Instance.GetDownloadStepMax();

                m_dl_rate = dl_rate;
            }

            // Completion is checked only once the gauge has stopped, so the bar reaches its final
            // value before the finish message appears.
            if (GaugeDl.IsBusy()) {
                return;
            }

            if (AssetBundleLoader.Instance.IsFinish()) {
                LabelMessage.text = "ダウンロードが完了しました";

                int DlCnt = AssetBundleLoader.Instance.GetDownloadStepMax();
                LabelStep.text = DlCnt + " / " + DlCnt;

                m_phase = Phase.DL_FINISH;
                SettingLoadFinish();
            }
        }
    }

    //--------------------
    // 毎遅延フレーム
    //--------------------
    private void LateUpdate()
    {
        if (m_phase == Phase.DL_FINISH) {
            //--------------------
            // ゲームへ行く
            //--------------------
            if (m_pad.CheckTrigger( ss_PadButtonEx.Decide )) {
                // A decide press during a scene transition is ignored.
                if (!m_scene_mana.IsBusy()) {
                    m_scene_mana.LoadSceneNext();
                }
            }
        }
    }

    // ダウンロード終了
    private void SettingLoadFinish()
    {
        GameObject prefab = AssetBundleLoader.Instance.Load("SoundManager", "SoundManager") as GameObject;
        // Without a SoundManager prefab in the bundle, no sound plays; the phase has already moved
        // to DL_FINISH.
        if (prefab) {
            GameObject obj = GameObject.Instantiate( prefab );
            ss_SystemSound ssys_sound = obj.GetComponent<ss_SystemSound>();
            ssys_sound.PlaySe( "SE_COMPLETE" );
        }
    }


    /* ============================================================ */
    /*  ボタン選択                                                  */
    /* ============================================================ */
    // ダウンロード指示
    public void SelectDownload()
    {
        // Ignored once a download has started, so repeated presses do not restart it.
        if (m_phase == Phase.NONE) {
            m_phase = Phase.DL_START;

            AssetBundleLoader.GetInstance().Initialize();

            Debug.Log("Download start");
        }
    }

    // キャッシュクリア
    public void SelectCacheClear()
    {
        if (m_phase == Phase.NONE) {

            AssetBundleLoader.GetInstance().ClearCache();

            Debug.Log("Call ClearCache");
        }
    }

}
