/*
 * Debug menu scene. Most buttons pass a scene name to the scene manager's LoadSceneNextAdd, and a
 * few controls edit the static PazzleData debug settings. Start shows the update_time text and the
 * current settings. Button handlers call m_scene_mana directly, so an ss_SceneManager must exist
 * when they are pressed.
 */
using UnityEngine;

public class ScenePazzleMenu : MonoBehaviour
{
    public UILabel          LabelVer;

    public UILabel          LabelPieceCount;
    public UILabel          LabelBombEraseCount;
    public UIInput          InputPazzleTimeSec;

    public UIInput          AdvUiInput;

    // -------------------- private --------------------

    private ss_SceneManager m_scene_mana;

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
        // Stopping the previous BGM and the fade-in happen only when a scene manager was found;
        // the MENU BGM plays either way.
        if (m_scene_mana != null) {
            ss_uo.GetSound().StopBgm();
            ss_uo.FadeIn();
        }
        ss_uo.GetSound().PlayBgm( "MENU" );
        
        // 総合ver表示
        TextAsset text_time = Resources.Load( "update_time" ) as TextAsset; // バージョン確認画面
        // When the update_time resource is missing, the label keeps its existing text.
        if (text_time) {
            LabelVer.text = text_time.text;
        }

        LabelPieceCount.text = PazzleData.DebugPieceChara.ToString();
        LabelBombEraseCount.text = PazzleData.DebugBombEraseCount.ToString();
        InputPazzleTimeSec.value = PazzleData.DebugLimitTime.ToString();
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
    
    //--------------------
    // ビート
    //--------------------
    public void PushBeat()
    {
        m_scene_mana.LoadSceneNextAdd( "PazzleBeat" );
    }
    
    //--------------------
    // 音譜
    //--------------------
    public void PushOnpu()
    {
        m_scene_mana.LoadSceneNextAdd( "PazzleOnpu" );
    }
    
    //--------------------
    // かしこま
    //--------------------
    public void PushKasikoma()
    {
        m_scene_mana.LoadSceneNextAdd( "PazzleKasikoma" );
    }
    
    //--------------------
    // 難易度
    //--------------------
    public void PushGame( GameObject self )
    {
        // Difficulty comes from the third underscore-separated part of the button name: Game_Btn_2
        // gives 2, and a name with fewer than three parts gives 0. int.Parse needs that part to be
        // a whole number.
        int difficulty = 0;
        string[] name = self.name.Split('_');
        if (2 < name.Length) {
            difficulty = int.Parse( name[2] );
        }
        PazzleData.DebugDifficult = difficulty;

        m_scene_mana.LoadSceneNextAdd( "Game" );
    }
    
    //--------------------
    // ピースキャラ
    //--------------------
    public void PushPazzleChara( UILabel uil )
    {
        // Passes the next value along with the bounds 1 and DebugPieceArray.Length to ss_u.Repeat,
        // then stores and shows the value it returns.
        int piece_chara = ss_u.Repeat( PazzleData.DebugPieceChara + 1, 1, PazzleData.DebugPieceArray.Length );
        PazzleData.DebugPieceChara = piece_chara;
        uil.text = piece_chara.ToString();
    }
    
    // ボム消し
    public void PushPazzleBombErase( UILabel uil )
    {
        // Same pattern as the piece setting, with bounds 1 and 9.
        int bomb_count = ss_u.Repeat( PazzleData.DebugBombEraseCount + 1, 1, 9 );
        PazzleData.DebugBombEraseCount = bomb_count;
        uil.text = bomb_count.ToString();
    }

    // パズル秒数指定
    public void InputPazzleTime( UILabel uil )
    {
        // The label text must be a whole number for int.Parse.
        PazzleData.DebugLimitTime = int.Parse( uil.text );
    }

    // パズルお試し
    public void PushPazzle()
    {
        m_scene_mana.LoadSceneNextAdd( "PazzleEntrance" );
    }

    // キャラ編成
    public void PushCharaTeam()
    {
        m_scene_mana.LoadSceneNextAdd( "CharaMenu" );
    }

    // ガシャ
    public void PushGacha()
    {
        m_scene_mana.LoadSceneNextAdd( "GachaMenu" );
    }

    // リズムアクション
    public void PushRhythm()
    {
        m_scene_mana.LoadSceneNextAdd( "RhythmAction" );
    }

    // シナリオモード
    public void PushStoryScenario()
    {
        // The scenario button and the event button both clear StoryMain's static home-event flag
        // and id before opening StorySelect.
        StoryMain.FromHomeEvent = false;
        StoryMain.FromHomeEventId = string.Empty;

        m_scene_mana.LoadSceneNextAdd( "StorySelect" );
    }

    // イベント
    public void PushStoryEvent()
    {
        StoryMain.FromHomeEvent = false;
        StoryMain.FromHomeEventId = string.Empty;

        m_scene_mana.LoadSceneNextAdd( "StorySelect" );
    }

    // チュートリアル
    public void PushAdv()
    {
        m_scene_mana.LoadSceneNextAdd( "PlayScenario" );
    }

    // 再生時ScenarioNumを指定する
    public void ChangeScenarioNum( UILabel uil )
    {
        int scenario_num = 0;
        // Only checks the label text: a number is logged, and anything else resets the text to 0.
        if (int.TryParse( uil.text, out scenario_num )) {
            ss_u.PRINT( "ScenarioNum: " + scenario_num );
        }
        else {
            uil.text = 0.ToString();
        }
    }

    // とも挨拶
    public void PushFriendHello()
    {
        m_scene_mana.LoadSceneNextAdd( "DebugFriendMenu" );
    }


    // ホーム画面へ
    public void PushHome()
    {
        m_scene_mana.LoadSceneNextAdd( "Home" );
    }

    // ショップへ
    public void PushShop()
    {
        m_scene_mana.LoadSceneNextAdd( "Shop" );
    }

    // ログイン動作Aへ
    public void PushLoginTest()
    {
        m_scene_mana.LoadSceneNextAdd( "LoginTest" );
    }

    // 共同利用CoLogoへ
    public void PushCoLogo()
    {
        m_scene_mana.LoadSceneNextAdd( "CoLogo" );
    }
}
