/*
 * Runs the lesson flow in three steps: pick a main card from the character list, pick up to
 * CharaSelectMax material cards, review a final confirmation, and then play an additively loaded
 * animation scene and apply the result. The list's select and state callbacks are swapped at each
 * step, and the active dialog among RootIdentify, RootIdentifyList and RootIdentifyLast marks
 * which step PushBack returns from. UpdateList computes the projected level, price and experience
 * into fields that SetupIdentifyLast and EffectiveNetResponse reuse later. Starting a lesson sends
 * a request, or simulates it when not logged in, and sets m_lesson_fade. UpdateLessonFade, polled
 * from Update, handles two fades with that one flag: the first applies the result and starts the
 * animation, and the second tears the animation down after its end callback. m_lesson_fade and the
 * animation root's active state act as input locks for the push handlers.
 */
using System;
using UnityEngine;

/// <summary>
/// キャラ解析(レッスン)シーン.
/// </summary>
public class SceneCharaLesson : MonoBehaviour
{
  public CharacterStatus Status;        // キャラステータス画面
  public Camera          CameraFront;   // 前面Camera
  public GameObject      WindowRes;     // キャラウィンドウリソース
  public GameObject      RootIdentify;  // レッスンキャラ確認ダイアログ
  public UILabel         LabelDesc;     // 説明
  /// <summary>
  /// Indexed 0, 1 and 2 for the main-selection, material-selection and final-confirm steps, so it
  /// needs at least three entries.
  /// </summary>
  public String[]        DescMessage;   // 説明(メッセージ)
  /// <summary>
  /// Passed to SetSelectMode as the selection limit, and also used as the slot count in
  /// SetupIdentifyLast, which expects a child of RootListChara whose name contains "_i" for every i
  /// below this value.
  /// </summary>
  public Int32           CharaSelectMax = 10; // 選択キャラ数
  /// <summary>
  /// The grid's bottom-right anchor is raised by this amount on entering material selection, and
  /// the grid camera by half of it using integer division, so 100 moves the camera 50 and 101 also
  /// moves it 50.
  /// </summary>
  public Int32           BottonPosAdd = 100;  // 下限位置追加値

  public GameObject RootIdentifyList;  // レッスン分解確認ダイアログ
  public Transform  TransParamWindow;  // パラメーターウインドウのTransform

  public UILabel LabelLevelFrom;       // レベル(変更前)
  public UILabel LabelLevelTo;         // レベル(変更後)
  public UILabel LabelExp;             // 取得経験値
  public UILabel LabelMoney;           // 必要Wmoney

  public GameObject RootIdentifyLast;  // レッスン完全開始
  public GameObject RootListChara;     // 分解キャラ
  public UIButton   ButtonStartLast;   // Botton[StartLast]

  public UITexture TexCharaLast;       // メインキャラ
  public UISprite  SpriteRareLast;     // ★数     
  public UILabel   LabelNameLast;      // キャラ名         
  public UILabel   LabelLevelFromLast; // レベル(レッスン前)
  public UILabel   LabelLevelToLast;   // レベル(レッスン後)
  public UILabel   LabelLuckFromLast;  // 運(レッスン前)
  public UILabel   LabelLuckToLast;    // 運(レッスン後)
  public UILabel   LabelIineFromLast;  // いいね(レッスン前)
  public UILabel   LabelIineToLast;    // いいね(レッスン後)
  public UILabel   LabelExpLast;       // 取得経験値
  public UILabel   LabelMoneyLast;     // 消費WM
  public UILabel   LabelExpNextLast;   // 次のレベルまでの経験値
  public ss_ManageValueGauge GaugeExpNext; 

  public GameObject RootResult;        // レッスン終了ダイアログ
  public UITexture  TexCharaResult;    // メインキャラ
  public UILabel    LabelNameResult;   // キャラ名
  public UILabel    LabelLevelResult;  // レベル
  public UILabel    LabelLuckResult;   // 運
  public UILabel    LabelIineResult;   // いいね


  private CharacterList     m_chara_list;           // キャラ一覧
  private ss_SceneManager   m_scene_mana;           // シーンマネージャー
  private ss_SystemSound    m_sound;                // サウンド
  private SceneCharaLessonAnime m_lesson_anime;     // レッスンアニメ

  /// <summary>
  /// Set in Start once the additive load begins; Update polls it until loading finishes.
  /// </summary>
  private Boolean           m_load_check;           // シーンロード
  /// <summary>
  /// Shared by two fades: the one after the lesson request and the one after the animation ends;
  /// UpdateLessonFade tells them apart by whether the animation root is active.
  /// </summary>
  private Boolean           m_lesson_fade;          // レッスンフェード
  /// <summary>
  /// Written only by UpdateList and true when the header's money covers the computed price;
  /// PushStart refuses to start without it.
  /// </summary>
  private Boolean           m_lesson_permit;        // レッスン開始許可
  private CharacterListObj  m_chara_obj;            // 選択キャラ: オブジェクト
  private CharacterCardData m_chara;                // 選択キャラ: データ
  /// <summary>
  /// Holds pre-lesson values, because m_chara itself is overwritten or modified by
  /// EffectiveNetResponse before the animation reads them.
  /// </summary>
  private CharacterCardData m_chara_rec = new CharacterCardData(); // 分解確認用のデータ
  private CharacterWindow   m_window;               // ウィンドウ操作
  private Int32             m_level;                // 選択キャラ: 加算後のレベル
  private Int32             m_price;                // 選択キャラ: 消費するWmoney
  private Int32             m_exp_add;              // 選択キャラ: 加算経験値
  private Int32             m_exp_next;             // 選択キャラ: ネクストまでの経験値
  /// <summary>
  /// Baseline captured in SelectMainChara; the Ok and Cancel handlers compare against it to tell
  /// whether the grid is currently raised.
  /// </summary>
  private Vector3           m_bottom_pos = Vector3.zero; // 2分解選択前の右下のポジション
  /// <summary>
  /// A y of 0 means not yet captured, which LateUpdate uses as its sentinel.
  /// </summary>
  private Vector3           m_camera_base_pos = Vector3.zero; // 基準Y
  /// <summary>
  /// True from sending the request until a successful response; it blocks a new start and holds
  /// UpdateLessonFade.
  /// </summary>
  private Boolean           m_web_request = false;
  /// <summary>
  /// Null after the offline path or once applied, which makes EffectiveNetResponse take the local
  /// simulation branch.
  /// </summary>
  private net.ResponseCardComposite m_net_resp;

  /// <summary>
  /// Awake
  /// </summary>
  void Awake()
  {
    m_chara_list = FindObjectOfType<CharacterList>();
    // May be null; Start and PushBack check it, and Update only dereferences it while m_load_check
    // is set, which Start sets only when it exists.
    m_scene_mana = FindObjectOfType<ss_SceneManager>();
    m_sound      = ss_uo.GetSound();
  }


  /// <summary>
  /// Start
  /// </summary>
  void Start()
  {
    if (m_scene_mana != null)
    {
      // FinalizeScene is registered before loading the animation scene so the list is reset when
      // this scene ends.
      m_scene_mana.SetSceneEndCallback(FinalizeScene);
      m_scene_mana.LoadSceneAdditive("Chara_anime_lesson");
      m_load_check = true;
    }

    Header.Instance.Open();
    Footer.Instance.Open(true);
    // Init needs m_chara_list from Awake and runs after the header and footer are opened.
    Init();
  }


  /// <summary>
  /// Update
  /// </summary>
  void Update()
  {
    if (m_load_check)
    {
      if (m_scene_mana.IsLoadingAdditive() == false)
      {
        // アニメ関連のUI周りはnguiを直接操作して自分のUICameraに紐づかせる
        var data = m_scene_mana.GetDataAdditive("Chara_anime_lesson");
        // Only the root named "_main" is left active and every other root of the animation scene
        // is disabled.
        for (Int32 i = 0; i < data.Roots.Length; ++i)
        {
          var go = data.Roots[i];
          go.SetActive(go.name.CompareTo("_main") == 0);
        }
        // Looked up after the roots are activated, since FindObjectOfType does not return
        // components on inactive objects.
        m_lesson_anime = FindObjectOfType<SceneCharaLessonAnime>();

        ss_uo.FadeIn();
        m_load_check = false;
      }
    }
    // Runs every frame, including before the additive load finishes.
    UpdateLessonFade();
  }


  /// <summary>
  /// FixedUpdate
  /// </summary>
  void FixedUpdate()
  {
  }


  /// <summary>
  /// LateUpdate
  /// </summary>
  void LateUpdate()
  {
    // ListCameraの初期化
    if (m_camera_base_pos.y == 0.0f)
    {
      // Captured once the y is nonzero; if the camera's real y is 0, this line runs again each
      // frame.
      m_camera_base_pos = m_chara_list.GridCamera.transform.localPosition;
    }
  }


  /// <summary>
  /// シーンの初期化
  /// </summary>
  void Init()
  {
    // The window is parented under the front camera, keeping its local transform, and stays hidden
    // until a main card is chosen.
    var obj = Instantiate(WindowRes);
    obj.transform.SetParent(CameraFront.transform, false);
    m_window = obj.GetComponent<CharacterWindow>();
    obj.SetActive(false);

    // Sets up the main-card step: taps go to SelectMainChara and SetupRestrictMain locks cards
    // that cannot be main cards.
    m_chara_list.SetCharaSelectCallback(SelectMainChara);
    m_chara_list.SetListStateCallback(SetupRestrictMain, true);

    Status.GetComponent<CharacterWindow>().SetBackCallback(CloseStatus);
    Common.BringAnchorPosY(m_chara_list.Root, this.TransParamWindow);

    // コンフィグの初期化
    LabelDesc.text = DescMessage[0];
    CharacterCardData.UpdateMasterConfig();
  }


  /// <summary>
  /// シーンの解放
  /// </summary>
  void FinalizeScene()
  {
    m_chara_list.Reset();
  }


  /// <summary>
  /// メインキャラの選択結果
  /// </summary>
  ///<param name="obj">対象キャラ</param>
  void SelectMainChara(CharacterListObj obj)
  {
    // Locked cards are ignored; this includes the card locked at the next step, so tapping the
    // chosen card again does nothing.
    if (obj.IsForceSelect())
    {
      return;
    }

    m_chara_obj = obj;
    m_chara     = obj.Chara;
    // Locks the chosen card in the list; SelectMainCharaCancel unlocks it.
    m_chara_obj.SetForceSelect(true, false);

    m_window.gameObject.SetActive(true);
    m_window.Setup(m_chara, CharacterData.CharaTexType.ICON);
    m_window.SetCharaCallback(OpenStatus);

    m_chara_list.AnchorTop.gameObject.SetActive(false);
    RootIdentify.SetActive(true);

    // 設定してオープン後にグリッドが狭まるのでポジションを変更しておく
    m_bottom_pos = m_chara_list.GridViewport.bottomRight.transform.localPosition;
    m_sound.PlaySe("SE_OK");
  }


  /// <summary>
  /// メインキャラの確定ボタンが押された際の処理
  /// </summary>
  void SelectMainCharaOk()
  {
    m_window.gameObject.SetActive(false);
    RootIdentify.SetActive(false);
    RootIdentifyList.SetActive(true);
    // Switches the list to the material step: taps recompute totals and SetupRestrictList locks
    // the main card and protected cards.
    m_chara_list.SetCharaSelectCallback(UpdateList);
    m_chara_list.SetListStateCallback(SetupRestrictList, true);
    m_chara_list.SetSelectMode(true, CharaSelectMax);
    m_chara_list.AnchorTop.gameObject.SetActive(true);

    // A null argument skips the locked-card check so totals are filled from the current selection.
    UpdateList(null);

    LabelDesc.text = DescMessage[1];

    Vector3 pos = m_chara_list.GridViewport.bottomRight.transform.localPosition;
    // Raised only while still at the baseline, so re-entering the step does not stack the offset;
    // with 100 the anchor goes up 100 and the camera 50.
    if (pos.y == m_bottom_pos.y)
    {
      pos.y += BottonPosAdd;
      m_chara_list.GridViewport.bottomRight.transform.localPosition = pos;

      Vector3 cam_pos = m_chara_list.GridCamera.transform.localPosition;
      cam_pos.y += (BottonPosAdd / 2);
      m_chara_list.GridCamera.transform.localPosition = cam_pos;
    }
  }


  /// <summary>
  /// メインキャラ選択のキャンセルボタンが押された際の処理
  /// </summary>
  void SelectMainCharaCancel()
  {
    m_window.gameObject.SetActive(false);
    RootIdentify.SetActive(false);
    RootIdentifyList.SetActive(false);
    // Restores the main-step callbacks and clears any material selection before unlocking the main
    // card; m_chara_obj must already be set by SelectMainChara.
    m_chara_list.SetCharaSelectCallback(SelectMainChara);
    m_chara_list.SetListStateCallback(SetupRestrictMain, false);
    m_chara_list.SetSelectMode(false);
    m_chara_list.AnchorTop.gameObject.SetActive(true);

    m_chara_list.Reset();
    m_chara_obj.SetForceSelect(false, false);

    LabelDesc.text = DescMessage[0];

    // Lowered only if currently raised, mirroring the raise in SelectMainCharaOk by restoring the
    // baseline and moving the camera back by half.
    if (m_chara_list.GridViewport.bottomRight.transform.localPosition.y != m_bottom_pos.y)
    {
      m_chara_list.GridViewport.bottomRight.transform.localPosition = m_bottom_pos;

      Vector3 cam_pos = m_chara_list.GridCamera.transform.localPosition;
      cam_pos.y -= (BottonPosAdd / 2);
      m_chara_list.GridCamera.transform.localPosition = cam_pos;
    }
  }


  /// <summary>
  /// [対象キャラ選択]をリセットする
  /// </summary>
  void SelectCharaListReset()
  {
    m_chara_list.Reset();
    // Recomputes with the cleared selection, so every label drops back to the main card's current
    // values and the price becomes 0.
    UpdateList(null);
  }


  /// <summary>
  /// [対象キャラ選択]のOKを押した際の処理
  /// </summary>
  void SelectCharaListOk()
  {
    // With no materials, or materials worth no experience, the button does nothing; the money
    // check is separate, in PushStart.
    if (m_exp_add > 0)
    {
      RootIdentifyList.SetActive(false);
      m_chara_list.gameObject.SetActive(false);
      SetupIdentifyLast();
      LabelDesc.text = DescMessage[2];
    }
  }


  /// <summary>
  /// [レッスン最終確認]のキャンセルボタンが押された際の処理
  /// </summary>
  void SelectIdentiryLastCancel()
  {
    RootIdentifyLast.SetActive(false);
    RootIdentifyList.SetActive(true);
    m_chara_list.gameObject.SetActive(true);
    // Selection and totals are kept, so the same materials show again.
    LabelDesc.text = DescMessage[1];
  }


  /// <summary>
  /// [レッスン最終確認]のOKを押した際の処理
  /// </summary>
  void SelectIdentiryLastOk()
  {
    // Starts only when the animation scene is loaded, no animation is playing and no request is
    // pending.
    if (m_lesson_anime == null)
    {
      return;
    }
    if (m_lesson_anime.Root.activeSelf == true)
    {
      return;
    }
    if (m_web_request)
    {
      return;
    }
    m_sound.PlaySe("SE_OK");
    OpenDialogRare();
  }


  /// <summary>
  /// レッスンアニメ開始時に呼ばれる
  /// </summary>
  void StartLessonAnime()
  {
    // The request goes out first; the animation starts only after the response, or the offline
    // path, triggers the first fade.
    RequestLesson();
  }


  /// <summary>
  /// レッスンアニメ完了時に呼ばれる
  /// </summary>
  void FinishLessonAnime()
  {
    // Begins the second fade; UpdateLessonFade then finds the animation root active and tears it
    // down.
    ss_uo.Fade();
    m_lesson_fade = true;
  }


  /// <summary>
  /// レッスン完了直前のフェード処理
  /// </summary>
  void UpdateLessonFade()
  {
    if (m_lesson_fade)
    {
      //通信中は待つ
      if(m_web_request){
        // On a failed request m_web_request stays true, so this keeps waiting while retries run.
        return;
      }
      if (ss_uo.IsFade() == false)
      {
        // An active root means the animation has finished, which is the second fade; otherwise
        // this is the first fade, after the request.
        if(m_lesson_anime.Root.activeSelf)
        {
          // アニメーション削除
          m_lesson_anime.UnloadTexture();
          m_lesson_anime.Root.SetActive(false);
          // Steps back through both dialogs in order so the list returns to the main-card step
          // with cleared selection and normal grid size.
          SelectIdentiryLastCancel();
          SelectMainCharaCancel();
          SetupResult();

          // カメラ戻して
          m_chara_list.GridCamera.transform.localPosition = m_camera_base_pos;
          ss_uo.FadeIn();
        }
        else
        {
          //NetWorkレスポンス反映
          EffectiveNetResponse();
        }
        //一つ目と二つ目で1回のふらぐを共有してるので一応フェードしたらfalseにしておく
        m_lesson_fade = false;
      }
    }
  }


  /// <summary>
  /// [対象キャラ]の表示を更新する
  /// </summary>
  /// <param name="obj">リストから起動した場合の選択オブジェクト</param>
  void UpdateList(CharacterListObj obj)
  {
    if (obj != null)
    {
      if (obj.IsForceSelect())
      {
        return;
      }
    }

    Int32 add_exp = 0;
    Int32 total = 0;
    // Each material's experience is computed against the main card's CharaId and Charm, while the
    // price adds the main card's GetLessonPrice once per material, so 3 materials at 200 total
    // 600.
    for (Int32 i = 0; i < m_chara_list.ListSelect.Count; ++i)
    {
      CharacterCardData card = m_chara_list.ListSelect[i];
      add_exp += card.GetLessonExp(m_chara.CharaId, m_chara.Charm);
      total += m_chara.GetLessonPrice();//costはカード依存になりました
    }
    m_exp_next = m_chara.GetNeedExp();
    Int32 add_lv_dummy = 0;
    //レベルアップ後のレベルを算出
    Int32 level = m_chara.GetLevelUp(add_exp, ref add_lv_dummy) + m_chara.Level;

    LabelLevelFrom.text  = m_chara.Level.ToString();
    // Green marks a level at or above LevelMax.
    LabelLevelFrom.color = m_chara.Level >= m_chara.LevelMax ? Color.green : Color.black;
    LabelLevelTo.text    = level.ToString();
    LabelLevelTo.color   = level >= m_chara.LevelMax ? Color.green : Color.black;
    LabelExp.text        = add_exp > 0 ? ("+" + add_exp) : "0";
    LabelMoney.text      = total.ToString();

    // The button is tinted on itself and on every child sprite, then disabled, when the money
    // falls short.
    m_lesson_permit               = Header.Instance.GameMoney >= total;
    Color color                   = m_lesson_permit ? Color.white : Color.gray;
    ButtonStartLast.GetComponent<UISprite>().color = color;
    UISprite[] sprites            = ButtonStartLast.GetComponentsInChildren<UISprite>();
    foreach (UISprite sprite in sprites)
    {
      sprite.color = color;
    }
    
    ButtonStartLast.enabled       = m_lesson_permit;
    
    // Kept for SetupIdentifyLast, which shows them, and for EffectiveNetResponse, which sends or
    // applies them.
    m_level = level;
    m_price = total;
    m_exp_add = add_exp;
  }


  /// <summary>
  /// メインキャラの選択を可能にするコールバック
  /// </summary>
  /// <param name="obj">判定対象のキャラ</param>
  void SetupRestrictMain(CharacterListObj obj)
  {
    bool flag = obj.Chara.SynthesisOnly;
    // Cards marked SynthesisOnly cannot become the main card.
    obj.SetForceSelect(flag, true);
  }


  /// <summary>
  /// 対象キャラの選択を可能にするコールバック
  /// </summary>
  /// <param name="obj">判定対象のキャラ</param>
  void SetupRestrictList(CharacterListObj obj)
  {
    bool flag = false;
    bool gray = true;
    // The main card is locked without graying; other cards are locked when in a deck (DeckFlag
    // above 0) or marked favorite.
    if (obj.Chara == m_chara)
    {
      flag = true;
      gray = false;
    }
    else
    {
      //編成、favoriteなどもここに弾く条件を入れる
      flag = obj.Chara.DeckFlag > 0 || obj.Chara.Favorite;
    }
    obj.SetForceSelect(flag, gray);
  }


  /// <summary>
  /// [レッスン最終確認]のセットアップ
  /// </summary>
  void SetupIdentifyLast()
  {
    RootIdentifyLast.SetActive(true);

    // キャラクター
    CharacterData chara_data = CharacterData.Instance;
    // The same UITexture is reused each time this dialog opens, so its previous texture is
    // unloaded first.
    chara_data.UnloadTexture(TexCharaLast.mainTexture);
    TexCharaLast.mainTexture = chara_data.GetCharaTexture(m_chara.CardId, CharacterData.CharaTexType.ICON);

    // キャラクターリスト
    for (Int32 i = 0; i < CharaSelectMax; ++i)
    {
      // Slot i is found by a child name containing "_i"; slots beyond the selection count are
      // hidden.
      UITexture tex = ss_uo.FindChildContains(RootListChara, "_" + i, false).GetComponent<UITexture>();
      chara_data.UnloadTexture(tex.mainTexture);
      if (i < m_chara_list.ListSelect.Count)
      {
        CharacterCardData card = m_chara_list.ListSelect[i];
        tex.mainTexture = chara_data.GetCharaTexture(card.CardId, CharacterData.CharaTexType.ICON);
        tex.gameObject.SetActive(true);
        UILabel label = tex.FindDeep("l_lv_num").GetComponent<UILabel>();
        label.text = card.Level.ToString();
      }
      else
      {
        tex.gameObject.SetActive(false);
      }
    }


    // キャラステータス
    LabelNameLast.text          = m_chara.Name;
    LabelLevelFromLast.text     = m_chara.Level.ToString();
    LabelLevelFromLast.color    = m_chara.Level >= m_chara.LevelMax ? Color.green : Color.black;

    LabelLevelToLast.text       = m_level.ToString();
    LabelLevelToLast.color      = m_level >= m_chara.LevelMax ? Color.green : Color.black;
    LabelExpLast.text           = m_exp_add.ToString();
    LabelMoneyLast.text         = m_price.ToString();

    // EXPゲージ
    if (m_chara.Level < m_chara.LevelMax)
    {
      Int32 exp_max = CharacterCardData.GetNeedExp(m_chara.Level + 1, m_chara.Rare, m_chara.ExpBase);
      GaugeExpNext.Setup(exp_max, m_chara.Exp);
      LabelExpNextLast.text = m_exp_next.ToString();
    }
    else
    {
      GaugeExpNext.Setup(100, 100);
      LabelExpNextLast.text = "0";
    }

    // Projected stats start from the current ones and apply GetLevelParam only when at least one
    // level is gained.
    Int32 power = m_chara.Power;
    Int32 luck  = m_chara.Luck;
    Int32 price = m_chara.Price;
    if (m_level > m_chara.Level)
    {
      m_chara.GetLevelParam(m_level - m_chara.Level, ref power, ref luck, ref price);
    }

    // The luck bonus from materials is added after any level-based luck.
    luck += m_chara.GetAddLuckLesson(m_chara_list.ListSelect.ToArray());

    LabelLuckToLast.text        = luck.ToString();
    LabelLuckToLast.color       = luck >= m_chara.LuckMax ? Color.green : Color.black;
    LabelIineToLast.text        = power.ToString();
    LabelLuckFromLast.text      = m_chara.Luck.ToString();
    LabelLuckFromLast.color     = m_chara.Luck >= m_chara.LuckMax ? Color.green : Color.black;
    LabelIineFromLast.text      = m_chara.Power.ToString();

    // 結果確認時に表示するための情報
    m_chara_rec.CardId      = m_chara.CardId;
    m_chara_rec.CharaId     = m_chara.CharaId;
    m_chara_rec.Name        = m_chara.Name;
    m_chara_rec.Level       = m_chara.Level;
    m_chara_rec.LevelMax    = m_chara.LevelMax;
    m_chara_rec.Power       = m_chara.Power;
    m_chara_rec.PowerMax    = m_chara.PowerMax;
    m_chara_rec.PowerMin    = m_chara.PowerMin;
    m_chara_rec.Luck        = m_chara.Luck;
    m_chara_rec.Exp         = m_chara.Exp;
    m_chara_rec.ExpBase     = m_chara.ExpBase;
    m_chara_rec.Rare        = m_chara.Rare;
    m_chara_rec.RarePlus    = m_chara.RarePlus;
    m_chara_rec.PathTexCard = m_chara.PathTexCard;
    m_chara_rec.PathTexIcon = m_chara.PathTexIcon;
    m_chara_rec.PathTexWhole= m_chara.PathTexWhole;

    // レッスンでの運の増減は一時保存したものを使用する
    m_chara_rec.LuckMax = luck;
  }


  /// <summary>
  /// [合成対象]のOK時に[**がレベルMaxのためキャンセルされました]メッセージを出すかの判断
  /// </summary>
  void OpenDialogMax()
  {
    // The lesson proceeds if either level or luck is below its maximum; only a card at both
    // maximums gets the dialog, and the flow stays on the main step.
    if (m_chara.Level < m_chara.LevelMax || 
        m_chara.Luck  < m_chara.LuckMax)
    {
      SelectMainCharaOk();
      return;
    }
    {
      CommonDialog.Info info = new CommonDialog.Info();
      // Master-data messages are used once received; otherwise the built-in strings are shown.
      if (WebMasterData.Instance.IsRecv == true)
      {
        info.Title.Sentence = WebMasterData.Instance.GetMessage(191);
        info.Body.Sentence = WebMasterData.Instance.GetMessage(192);
      }
      else
      {
        info.Title.Sentence = "合成不可";
        info.Body.Sentence = "このカードはこれ以上\n合成する事ができません";
      }

      info.FrameSize = new Vector2(580.0f, 360.0f);
      info.Buttons = new CommonDialog.ButtonId[] { 
                                                   CommonDialog.ButtonId.OK, 
                                                 };
      CommonDialog.Instance.Open(info, CloaseDialogMax);
      return;
    }
  }


  /// <summary>
  /// [キャラ選択]のOKの確認の結果
  /// </summary>
  void CloaseDialogMax(CommonDialog.ButtonId push)
  {
    CommonDialog.Instance.Close();
  }


  /// <summary>
  /// [レッスン最終確認]のOK時に[★★★レアリティのキャラが含まれています。よろしいですか]メッセージを出すかの判断
  /// </summary>
  void OpenDialogRare()
  {
    // Called with 3; when it returns false the lesson starts without a warning.
    if (m_chara_list.CheckSelectRare(3) == false)
    {
      StartLessonAnime();
      return;
    }

    CommonDialog.Info info = new CommonDialog.Info();
    if (WebMasterData.Instance.IsRecv == true)
    {
      info.Title.Sentence = WebMasterData.Instance.GetMessage(194);
      info.Body.Sentence = WebMasterData.Instance.GetMessage(190);
    }
    else
    {
      info.Title.Sentence = "警告";
      info.Body.Sentence = "★★★以上のレアリティーのカードが含まれています。\nよろしいですか？";
    }

    info.FrameSize = new Vector2(580.0f, 360.0f);
    info.Buttons = new CommonDialog.ButtonId[] { 
                                                   CommonDialog.ButtonId.NO, 
                                                   CommonDialog.ButtonId.YES, 
                                                 };

    CommonDialog.Instance.Open(info, CloaseDialogRare);
  }


  /// <summary>
  /// [レアカード選択]のOKの確認の結果
  /// </summary>
  void CloaseDialogRare(CommonDialog.ButtonId push)
  {
    // On YES the dialog stays open until EffectiveNetResponse closes it; NO closes it and stays on
    // the final confirmation.
    if (push == CommonDialog.ButtonId.YES)
    {
      StartLessonAnime();
    }
    else
    {
      CommonDialog.Instance.Close();
    }
  }


  /// <summary>
  /// リザルト情報をセットする
  /// </summary>
  void SetupResult()
  {
    // Restores the main-step lock rule and refreshes the list, whose contents changed after
    // materials were consumed.
    m_chara_list.SetListStateCallback(SetupRestrictMain, false);
    m_chara_list.UpdateList();

    Header.Instance.Open();
    Footer.Instance.Open(true);
  }


  /// <summary>
  /// リザルト用のウィンドウを閉じる
  /// </summary>
  void CloseResult()
  {
    RootResult.SetActive(false);
    Header.Instance.Open();
    Footer.Instance.Open(true);
  }


  /// <summary>
  /// キャラステータスウィンドウを開く
  /// </summary>
  void OpenStatus()
  {
    OpenStatus(m_chara);
  }

  /// <summary>
  /// キャラステータスウィンドウを開く
  /// </summary>
  void OpenStatus(CharacterCardData chara)
  {
    // The status window is blocked during a fade, while the animation plays, and for SynthesisOnly
    // cards.
    if (m_lesson_fade)
    {
      return;
    }
    if (m_lesson_anime != null && 
        m_lesson_anime.Root.gameObject.activeSelf)
    {
      return;
    }
    if(chara.SynthesisOnly)
    {
      return;
    }

    Status.gameObject.SetActive(true);
    Status.Setup(chara);

    // The header and footer are hidden while the status is shown; CloseStatus opens them again.
    Header.Instance.Close();
    Footer.Instance.Close();
    m_sound.PlaySe("SE_OPEN");
  }

  /// <summary>
  /// キャラステータスウィンドウを閉じる
  /// </summary>
  void CloseStatus()
  {
    Status.gameObject.SetActive(false);
    Header.Instance.Open();
    Footer.Instance.Open(true);
    m_sound.PlaySe("SE_BACK");
  }

  /// <summary>
  /// リトライ時のコールバック
  /// </summary>
  void RetryCallback()
  {
    // Sends the same request again in retry mode; it is used for both the retry and close actions
    // of the error dialog.
    drop.Web.SetRetryMode(true);
    RequestLesson();
  }

  ///=====================================================================================

  /// <summary>
  /// WebApiリクエスト
  /// </summary>
  void RequestLesson()
  {
    // ログインしていなければ何もしない
    if (Logined.Instance.IsLogined == false)
    {
      // Not logged in: no request is sent, and the null response makes EffectiveNetResponse
      // simulate the lesson locally.
      m_net_resp = null;
      ss_uo.Fade();
      m_lesson_fade = true;

      return;
    }

    m_web_request = true;
    ss_DebugLog.I("Web request : CardComposite", true);
    // Sends the main card's Id and the selected materials' uid list; ResponseLesson receives the
    // result.
    net.WebAPI.CardComposite(ResponseLesson, m_chara.Id, m_chara_list.GetSelectUidList());
  }

  /// <summary>
  /// WebApiレスポンス
  /// </summary>
  void ResponseLesson(net.ResponseCardComposite response, Int32 error)
  {
    ss_DebugLog.I("Web response : ResponseLesson", true);

    // エラー.
    if (error != 0)
    {
      // On error m_web_request is left set, so input and the fade handler stay blocked until a
      // retry succeeds.
      WebApiErrorDialogCommand.Instance.SetRetryAction(RetryCallback);
      // バグ報告をしても進まないので同じ処理を行う
      WebApiErrorDialogCommand.Instance.SetCloseAction(RetryCallback);
      ss_DebugLog.W("Error=" + error +
                 " Msg=" + response.errMessage +
                 " Status=" + response.statusCode, true);
      return;
    }
    // Success starts the first fade; UpdateLessonFade then applies the stored response.
    m_web_request = false;
    m_net_resp = response;
    ss_uo.Fade();
    m_lesson_fade = true;
  }

  /// <summary>
  /// 取得したアイテムを反映
  /// </summary>
  void EffectiveNetResponse()
  {
    if (m_net_resp != null)
    {
      CharacterData chara_data = CharacterData.Instance;
      // Server path: the main card is overwritten with the returned card, lost uids are removed
      // and resources are updated; the animation uses the server's state as its success level.
      chara_data.OverrideCard(m_chara, m_net_resp.card);
      chara_data.RemoveUid(m_net_resp.lostUids.ToArray());
      UserPrefs.Instance.WebSetResourceInfo(m_net_resp.resource);
      m_lesson_anime.Setup(m_chara_rec, m_chara_list.ListSelect.ToArray(), m_exp_add,m_net_resp.state);
      m_net_resp = null;
    }
    else
    {
      // Offline path: Setup returns the experience adjusted for a random success level, which is
      // stored back and applied locally, along with luck, team stats, the money charge and removal
      // of the materials.
      m_exp_add = m_lesson_anime.Setup(m_chara_rec, m_chara_list.ListSelect.ToArray(), m_exp_add,ss_u.Rand(1,3));

      // 経験値を白くしている加算時点で運が上がるのは暫定仕様
      m_chara.AddExp(m_exp_add);
      m_chara.AddLuckLesson(m_chara_list.ListSelect.ToArray());

      CharacterData.Instance.UpdateTeamParam(m_chara);
      Header.Instance.AddGameMoney(-m_price);
      CharacterData.Instance.RemoveChara(m_chara_list.ListSelect.ToArray());
    }
    // When the player dismisses the animation, FinishLessonAnime starts the second fade.
    m_lesson_anime.SetEndCallback(FinishLessonAnime);

    Header.Instance.Close();
    Footer.Instance.Close();
    // Closes the rare-card warning, if shown, left open after YES.
    CommonDialog.Instance.Close();
    ss_uo.FadeIn();
  }

  ///=====================================================================================

  /// <summary>
  /// 戻るボタン押下処理
  /// </summary>
  public void PushBack()
  {
    // Back does nothing during a fade or animation, then steps back one level, checking the
    // deepest dialog first.
    if (m_lesson_fade)
    {
      return;
    }
    if (m_lesson_anime != null && 
        m_lesson_anime.Root.activeSelf)
    {
      return;
    }
    // 対象解析キャラ選択の最終確認をキャンセル
    if (RootIdentifyLast.activeSelf)
    {
      SelectIdentiryLastCancel();
      m_sound.PlaySe("SE_CANCEL");
    }
    // 対象解析キャラ選択をキャンセル
    else if (RootIdentifyList.activeSelf)
    {
      SelectMainCharaCancel();
      m_sound.PlaySe("SE_CANCEL");
    }
    // キャラクター一覧に戻る
    else if (m_scene_mana != null)
    {
      // The cancel sound plays only if the scene manager accepts the back navigation.
      if (m_scene_mana.LoadSceneBack())
      {
        m_sound.PlaySe("SE_CANCEL");
      }
    }
  }


  /// <summary>
  /// チーム[*]ボタン押下処理
  /// </summary>
  public void PushChara(GameObject self)
  {
    if (m_lesson_fade)
    {
      return;
    }
    if (m_lesson_anime != null &&
        m_lesson_anime.Root.activeSelf)
    {
      return;
    }
    // The slot index is the third '_'-separated part of the button's name, e.g. "b_chara_2" gives
    // 2; int.Parse throws if that part is not a number.
    string[] param = self.name.Split('_');
    if (param.Length > 2)
    {
      Int32 index = int.Parse(param[2]);
      // Slots beyond the current selection are ignored.
      if (index < m_chara_list.ListSelect.Count)
      {
        OpenStatus(m_chara_list.ListSelect[index]);
      }
    }
  }


  /// <summary>
  /// メインキャラ選択のOKボタン押下時の処理
  /// </summary>
  public void PushCharaOk()
  {
    // The OK sound plays whether the lesson proceeds or the max dialog opens.
    OpenDialogMax();
    m_sound.PlaySe("SE_OK");
  }


  /// <summary>
  /// メインキャラ選択のキャンセルボタン押下時の処理
  /// </summary>
  public void PushCharaCancel()
  {
    SelectMainCharaCancel();
    m_sound.PlaySe("SE_CANCEL");
  }


  /// <summary>
  /// リスト選択のOKボタン押下時の処理
  /// </summary>
  public void PushListOk()
  {
    SelectCharaListOk();
    m_sound.PlaySe("SE_OK");
  }


  /// <summary>
  /// リスト選択のリセットボタン押下時の処理
  /// </summary>
  public void PushListReset()
  {
    SelectCharaListReset();
    m_sound.PlaySe("SE_CANCEL");
  }


  /// <summary>
  /// メインキャラ:タッチ
  /// </summary>
  public void PushMainChara()
  {
    OpenStatus();
  }


  /// <summary>
  /// チーム:[0～] タッチ
  /// </summary>
  public void PushListChara(GameObject self)
  {
    PushChara(self);
  }


  /// <summary>
  /// レッスン完了の最終確認の開始ボタンが押された際の処理
  /// </summary>
  public void PushStart()
  {
    // 消去経験値がない場合は開始不可.
    if (!m_lesson_permit)
    {
      return;
    }
    if (m_lesson_fade)
    {
      return;
    }
    if (m_lesson_anime != null &&
        m_lesson_anime.Root.activeSelf)
    {
      return;
    }
    SelectIdentiryLastOk();
  }


  /// <summary>
  /// レッスン結果のOKボタン押下時の処理
  /// </summary>
  public void PushResultOk()
  {
    CloseResult();
    m_sound.PlaySe("SE_OK");
  }
}
