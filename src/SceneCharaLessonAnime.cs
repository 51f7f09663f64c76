/*
 * Plays the lesson result animation and reports when the player dismisses it. Setup loads the card
 * textures, selects the success sprite, adjusts the experience for the success level and starts
 * the experience gauge in units scaled by GaugeValueRate. Each time the gauge passes its maximum,
 * UpdateLevelUp plays the level-up effect and sets the next level's maximum. Update waits for the
 * gauge to finish plus GaugeFinishWaitSec, then SetupParam shows the stat panel, and a Decide
 * press invokes the end callback once. With no scene manager present, it plays with debug values.
 */
using System;
using UnityEngine;

public class SceneCharaLessonAnime : MonoBehaviour
{
  public GameObject Root;

  public Animator AnimLevelUp;       // レベルアップ
  public Animator AnimLevelUpText;   // レベルアップテキスト

  public UILabel  LabelLevelUpFrom;  // レベル(変更前)
  public UILabel  LabelLevelUpAdd;   // レベルアップ時の数値

  public GameObject RootParam;    // ステータス 
  public UILabel LabelLevelFrom;  // レベル(変更前)
  public UILabel LabelLevelTo;    // レベル(変更後)
  public UILabel LabelLuckFrom;   // 運(変更前)
  public UILabel LabelLuckTo;     // 運(変更後)
  public UILabel LabelIineFrom;   // いいね(変更前)
  public UILabel LabelIineTo;     // いいね(変更後)

  public GameObject   GaugeRoot;  // ゲージ
  public ss_ManageValueGauge GaugeExp;

  public UITexture   TexCard;                  // レッスン対象カード
  public UITexture[] TexSubCardArray;          // レッスン被供与材

  public Animator[] AnimSuccessArray;        // 成功度合い
  public ss_NguiAnimHelper AnimSuccessHelper; // SE用コンポーネント

  public Single GaugeFinishWaitSec = 0.5f; // ゲージ終了後の待機時間 
  /// <summary>
  /// Gauge values are multiplied by this, so a need of 50 with rate 10 becomes 500 gauge units.
  /// </summary>
  public Int32 GaugeValueRate = 10;        // ゲージ100%時間系を上げて細かく経験値を表現

  public Int32 DebugExpAdd = 1000;         // デバッグ用取得経験値
  public Int32 DebugSuccessLevel = 1;      // デバッグ用成功度合い

  private System.Action m_end_callback;        // 完了コールバック
  private CharacterCardData m_card;            // レッスン対象
  private Int32 m_lv_add;                      // レッスンによる加算レベル
  /// <summary>
  /// Starts true, but with no callback registered a Decide press only clears it.
  /// </summary>
  private Boolean m_finish_wait = true;            // 終了待機フラグ

  private Single  m_wait_sec;                  // 待機時間
  private Boolean m_gauge_wait;                // ゲージ待機フラグ
  private ss_SystemPad m_pad;                  // パッド
  private ss_ManageFps m_fps;                  // FPS
  private CharacterData m_chara_data;          // データ参照

  private Boolean m_debug_play = false;            // デバッグ再生


  /// <summary>
  /// Awake
  /// </summary>
  void Awake()
  {
    m_pad        = ss_uo.GetPad();
    m_fps        = ss_uo.GetFps();
    m_chara_data = CharacterData.Instance;
  }


  /// <summary>
  /// Start
  /// </summary>
  void Start()
  {
    // The absence of a scene manager means this scene is running on its own, which enables the
    // one-time debug play.
    if (FindObjectOfType<ss_SceneManager>() == null)
    {
      m_debug_play = true;
    }
  }


  /// <summary>
  /// Update
  /// </summary>
  void Update()
  {
    // デバッグ用
    if (m_debug_play)
    {
      // Uses the first debug card and no materials.
      Setup(m_chara_data.DebugCharaList[0], null, DebugExpAdd, DebugSuccessLevel);
      m_debug_play = false;
    }


    if (m_gauge_wait)
    {
      if(GaugeRoot.activeSelf)
      {
        // The wait counts down by frames divided by 60, so 0.5 seconds takes 30 frames of one
        // frame each.
        if (m_wait_sec > 0.0f)
        {
          //  60が１秒
          m_wait_sec -= (m_fps.GetUpdateFrame() / 60.0f);
          if (m_wait_sec <= 0.0f)
          {
            SetupParam();
            m_gauge_wait = false;
            m_finish_wait = true;
          }
        }
        else
        {
          // Once the gauge is idle or stopped, the wait starts; the minimum of 0.01 keeps the
          // countdown branch reachable even when the configured wait is 0.
          if (GaugeExp.IsBusy() == false 
            || GaugeExp.Stop) 
          {
            m_wait_sec = Mathf.Max(GaugeFinishWaitSec, 0.01f);
          }
        }
      }
    }
    else if (m_finish_wait)
    {
      // The callback is cleared after it runs, so a second press cannot invoke it again.
      if (m_pad.CheckTrigger(ss_PadButtonEx.Decide))
      {
        if (m_end_callback != null)
        {
          m_end_callback.Invoke();
          m_end_callback = null;
        }
        m_finish_wait = false;
      }
    }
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
  }


  /// <summary>
  /// 完了コールバックの登録
  /// </summary>
  public void SetEndCallback(System.Action func)
  {
    m_end_callback = func;
  }


  /// <summary>
  /// テクスチャを外部で破棄
  /// </summary>
  public void UnloadTexture()
  {
    CharacterData chara_data = CharacterData.Instance;
    chara_data.UnloadTexture(TexCard.mainTexture);
    for (Int32 i = 0; i < TexSubCardArray.Length; ++i)
    {
      chara_data.UnloadTexture(TexSubCardArray[i].mainTexture);
    }
  }


  /// <summary>
  /// レッスンの演出処理
  /// </summary>
  /// <param name="card">レッスン対象</param>
  /// <param name="subs">供与素材</param>
  /// <param name="add_exp">付与経験値</param>
  /// <param name="success">成功度合い</param>
  public Int32 Setup(CharacterCardData card, CharacterCardData[] subs, Int32 add_exp, Int32 success)
  {
    Root.SetActive(true);
    RootParam.SetActive(false);
    LabelLevelUpFrom.text = card.Level.ToString();

    // テクスチャをセットアップ
    CharacterData chara_data = CharacterData.Instance;
    TexCard.mainTexture = card.LoadTexCard();
    // A null subs array, as in debug play, leaves the material textures untouched.
    if (subs != null)
    {
      for (Int32 i = 0; i < TexSubCardArray.Length; ++i)
      {
        UITexture tex = TexSubCardArray[i];
        if (i < subs.Length)
        {
          tex.mainTexture = subs[i].LoadTexCard();
          tex.enabled     = true;
        }
        else
        {
          tex.enabled     = false;
        }
      }
    }

    // 成功度合い
    Int32 success_idx = ss_u.Clampi(success - 1, 0, AnimSuccessArray.Length - 1);
    for (Int32 i = 0; i < AnimSuccessArray.Length; ++i)
    {
      AnimSuccessArray[i].GetComponent<UISprite>().enabled = (i == success_idx);
    }

    // SE名を変更
    AnimSuccessHelper.SeName = "LSN_SUCCESS_" + (success - 1);

    // レッスン経験値
    add_exp = CharacterCardData.GetLessonExpSuccess(add_exp, success);
    ss_DebugLog.I("Lesson start  Exp=" + add_exp + " Success= " + success, true);

    // 経験値ゲージ   
    GaugeRoot.SetActive(true);
    // Below the cap the gauge runs from current experience with overflow; at the cap a full gauge
    // and a 10-second wait are used instead.
    if (card.Level < card.LevelMax)
    {
      Int32 add_lv = 0;
      Int32 level = card.GetLevelUp(add_exp, ref add_lv);

      Int32 exp_max = CharacterCardData.GetNeedExp(card.Level + 1, card.Rare, card.ExpBase) * GaugeValueRate;
      GaugeExp.Setup(exp_max, card.Exp * GaugeValueRate);
      GaugeExp.SetCallLimitOver(UpdateLevelUp);
      GaugeExp.AddValueLimitOver(add_exp * GaugeValueRate);

      // レベルアップがある場合は勢いをつける
      if (level > 0)
      {
        // A gain of at least one level doubles the gauge speed.
        GaugeExp.SetSpeed(GaugeExp.GetSpeed() * 2);
      }
    }
    else
    {
      GaugeExp.Setup(100, 100);
      m_wait_sec = 10.0f;
    }
    GaugeExp.Stop = false;

    // 待機開始
    m_gauge_wait = true;
    // Reset here; UpdateLevelUp increments it once per overflow of the gauge.
    m_lv_add = 0;
    m_card = card;

    return add_exp;
  }


  /// <summary>
  /// レベルアップの演出処理
  /// </summary>
  private void UpdateLevelUp()
  {
    AnimLevelUp.gameObject.SetActive(true);
    AnimLevelUp.Play("lesson_levelup", 0, 0.0f);
    ss_uo.GetSound().PlaySe("SE_DL_END");

    ++m_lv_add;
    AnimLevelUpText.gameObject.SetActive(true);

    LabelLevelUpFrom.text = (m_card.Level + m_lv_add).ToString();
    LabelLevelUpAdd.text = "+ " + m_lv_add;

    Int32 exp_max = 0;
    // The maximum is set for the level after the new one; at LevelMax the gauge is stopped
    // instead, which Update treats as finished.
    Int32 next = m_card.Level + m_lv_add + 1;
    if (next <= m_card.LevelMax)
    {
      exp_max = CharacterCardData.GetNeedExp(next, m_card.Rare, m_card.ExpBase);
    }
    if (exp_max > 0)
    {
      exp_max = exp_max * GaugeValueRate;
      GaugeExp.SetMax(exp_max);

      Int32 exp = Mathf.Min(GaugeExp.GetLimitOver(), exp_max);
      // Speed is the remaining overflow, capped at the new maximum, divided by half of MoveFrame,
      // then clamped between 1 and a tenth of the maximum; e.g. 1000 over MoveFrame 60 gives 33.
      Int32 speed = ss_u.Clampi(exp / (GaugeExp.MoveFrame / 2), 1, exp_max / 10);
      GaugeExp.SetSpeed(speed);
    }
    else
    {
      GaugeExp.Stop = true;
    }
  }


  /// <summary>
  /// 経験値による上昇パラメーターの演出
  /// </summary>
  private void SetupParam()
  {
    GaugeRoot.SetActive(false);
    AnimLevelUp.gameObject.SetActive(false);
    AnimLevelUpText.gameObject.SetActive(false);
    RootParam.SetActive(true);

    Int32 power = 0, luck = 0, price = 0;
    // Stats are projected from the levels counted during the gauge run, and the luck shown is the
    // LuckMax that SceneCharaLesson set to the projected luck.
    m_card.GetLevelParam(m_lv_add, ref power, ref luck, ref price);

    LabelLevelFrom.text = m_card.Level.ToString();
    LabelLevelTo.text   = (m_card.Level + m_lv_add).ToString();
    LabelIineFrom.text  = m_card.Power.ToString();
    LabelIineTo.text    = power.ToString();
    LabelLuckFrom.text  = m_card.Luck.ToString();
    LabelLuckTo.text    = m_card.LuckMax.ToString();
  }
}
