/*
 * Drives the front overlay of the puzzle screen: the floating score-gain and combo labels, the
 * countdown number, and the full-screen animations picked from AnimArray by AnimType. The score
 * and combo labels each restart their Animator state "Play". FixedUpdate hides them once layer 0
 * reaches normalized time 1. A full-screen animation is tracked in m_anim_play. IsPlayAnim treats
 * it as playing until LateUpdate has run once and set m_anim_check, after which Update polls its
 * time, runs the stored callback, then hides and clears it. Starting START plays a ready voice,
 * and FixedUpdate plays the start voice once that audio stops.
 */
using UnityEngine;
using System;

/// <summary>
/// パズル画面のフロント情報パネル
/// </summary>
public class PazzlePanelFront : MonoBehaviour {

	/// <summary>
	/// The enum values double as indices into AnimArray: START reads element 0, FINISH element 1
	/// and VALUE element 2. PlayAnim ignores a type whose index is past the array's end.
	/// </summary>
	public enum AnimType{
		START,
		FINISH,
		VALUE,
	}

	/// <summary>
	/// Both offsets are subtracted when the default position is built and added back when the label
	/// is placed. With a default of (100,50) and an offset of (0,20), the label lands on (100,50)
	/// while the score flight starts from (100,30).
	/// </summary>
	public Vector2 LabelScoreAddOffset = Vector2.zero;
	public Vector2 LabelComboOffset = Vector2.zero;
	/// <summary>
	/// Highest count PlayCountDown displays; any count above it, or zero or below, hides the label
	/// instead.
	/// </summary>
	public int CountDownStart = 5;
	public UILabel LabelScoreAdd;
	public UILabel LabelCombo;
	public UILabel LabelCountDown;
	/// <summary>
	/// Indexed by (int)AnimType; Start deactivates every entry, so only PlayAnim makes one visible.
	/// </summary>
	public Animator[] AnimArray;

	Animator m_anim_score;
	Animator m_anim_combo;
	Animator m_anim_play;

	/// <summary>
	/// Last type passed to PlayAnim; it reads VALUE before any animation has been started.
	/// </summary>
	AnimType m_type = AnimType.VALUE;

	/// <summary>
	/// Run once from Update when the tracked animation ends; null means nothing is called.
	/// </summary>
	Action m_anim_callback;

	/// <summary>
	/// Local positions read in Awake, used as the anchors of the parameterless PlayScoreAdd and
	/// PlayCombo overloads.
	/// </summary>
	Vector2 m_score_pos_def = Vector2.zero;
	Vector2 m_combo_pos_def = Vector2.zero;

	/// <summary>
	/// Holds the ready-voice source only after START was played; FixedUpdate polls it and clears
	/// it.
	/// </summary>
	AudioSource m_audio_start;
	ss_SystemSound m_sound;

	PazzleTensionGauge m_tension_gauge;
	PazzleLocus m_locus;
	PazzleScore m_score;

	/// <summary>
	/// Set false by PlayAnim and true by the next LateUpdate, so IsPlayAnim does not read a state
	/// time in the frame Play was called.
	/// </summary>
	bool m_anim_check;		// アニメ遷移チェック開始

	public AnimType Type{
		get{ return m_type; }
	}

	//===========================================================
	/// <summary>
	/// 起動
	/// </summary>
	//===========================================================
	void Awake(){

		// 初期座標取得
		m_score_pos_def = LabelScoreAdd.transform.localPosition;
		m_combo_pos_def = LabelCombo.transform.localPosition;

		// サウンドは生成されてないかも
		m_sound = ss_uo.GetSound();

		// These lookups expect one instance of each in the scene. The gauge supplies the default
		// combo count, and the locus and score are used for the score flight.
		m_tension_gauge = FindObjectOfType<PazzleTensionGauge>();
		m_locus = FindObjectOfType<PazzleLocus>();
		m_score = FindObjectOfType<PazzleScore>();
	}

	//===========================================================
	/// <summary>
	/// 開始
	/// </summary>
	//===========================================================
	void Start(){

		// アニメ初期状態
		foreach(var anim in AnimArray){
			anim.gameObject.SetActive(false);
		}
	}

	//===========================================================
	/// <summary>
	/// 更新
	/// </summary>
	//===========================================================
	void Update(){

		// アニメ終了チェック
		if(m_anim_play != null){
			// The callback runs before the object is hidden and the field cleared. After that,
			// IsPlayAnim returns false.
			if(IsPlayAnim() == false){
				if(m_anim_callback != null){
					m_anim_callback();
				}
				m_anim_play.gameObject.SetActive(false);
				m_anim_play = null;
				m_anim_check = false;
			}
		}
	}

	//============================================================
	/// <summary>
	/// 固定更新
	/// </summary>
	//============================================================
	void FixedUpdate(){

		// スタートサウンド終了チェック
		if(m_audio_start != null){
			// Once the ready voice stops, the start voice plays once and the reference is dropped
			// so it is not repeated.
			if(m_audio_start.isPlaying == false){
				m_sound.PlayVoice("VO_PAZ_START");
				m_audio_start = null;
			}
		}

		// アニメ終了チェック
		UpdateAnimFinish();
	}

	//============================================================
	/// <summary>
	/// 後更新
	/// </summary>
	//============================================================
	void LateUpdate(){
		// Marks the first LateUpdate after PlayAnim; from then on IsPlayAnim reads the animator's
		// normalized time.
		if(m_anim_play != null){
			if(m_anim_check == false){
				m_anim_check = true;
			}
		}
	}

	//============================================================
	/// <summary>
	/// スコア獲得演出開始
	/// </summary>
	//============================================================
	public void PlayScoreAdd(string head,int val){
		// The default position has the offset taken off here because the overload below adds it
		// back.
		PlayScoreAdd(head,val,m_score_pos_def - LabelScoreAddOffset);
	}
	public void PlayScoreAdd(string head,int val,Vector2 pos){

		// Examples with head "A": 120 gives "A+120", -30 gives "A-30" because a negative int
		// carries its own sign, and 0 gives "A" alone.
		if(val > 0){
			LabelScoreAdd.text = head + "+" + val;
		}
		else if(val < 0){
			LabelScoreAdd.text = head + val;
		}
		else{
			LabelScoreAdd.text = head;
		}

		LabelScoreAdd.transform.localPosition = (Vector3)(pos + LabelScoreAddOffset);
		LabelScoreAdd.gameObject.SetActive(true);

		m_anim_score = LabelScoreAdd.GetComponent<Animator>();
		// Restarts the clip from its first frame even if it is still playing from an earlier call.
		m_anim_score.Play("Play",0,0f);	// 最初から再生
		// m_score.UpdateScoreLabel is handed to the locus as its callback, so the displayed score
		// total is refreshed through that call rather than here.
		m_locus.PlayScore(pos,m_score.UpdateScoreLabel);
	}

	//============================================================
	/// <summary>
	/// コンボ獲得演出開始
	/// </summary>
	//============================================================
	public void PlayCombo(){
		PlayCombo(m_combo_pos_def - LabelComboOffset);
	}
	public void PlayCombo(Vector2 pos){
		// Uses the tension gauge's current Combo value as the count.
		PlayCombo(m_tension_gauge.Combo,pos);
	}
	public void PlayCombo(int combo,Vector2 pos){

		// A combo below 2 shows nothing; a combo of 3 sets the text to "3 ｺﾝﾎﾞ".
		if(combo >= 2){
			LabelCombo.text = combo + " ｺﾝﾎﾞ";
			LabelCombo.transform.localPosition = (Vector3)(pos + LabelComboOffset);
			LabelCombo.gameObject.SetActive(true);

			m_anim_combo = LabelCombo.GetComponent<Animator>();
			m_anim_combo.Play("Play",0,0f);	// 最初から再生
		}
	}

	//============================================================
	/// <summary>
	/// アニメーション終了チェック
	/// </summary>
	//============================================================
	void UpdateAnimFinish(){

		CheckAnimFinish(m_anim_score);
		CheckAnimFinish(m_anim_combo);
	}
	/// <summary>
	/// Hides the label's object once layer 0 has reached normalized time 1; a null animator is
	/// ignored.
	/// </summary>
	void CheckAnimFinish(Animator anim){
		if(anim != null){

			// 終了
			if(anim.GetCurrentAnimatorStateInfo(0).normalizedTime >= 1f){
				anim.gameObject.SetActive(false);
				anim = null;
			}
		}
	}

	//============================================================
	/// <summary>
	/// 演出アニメ再生中か
	/// </summary>
	//============================================================
	public bool IsPlayAnim(){
		// Returns true while an animation is tracked and either LateUpdate has not yet flagged it
		// or its layer 0 time is below 1. It returns false when none is tracked.
		if(m_anim_play != null){
			if(m_anim_check){
				return m_anim_play.GetCurrentAnimatorStateInfo(0).normalizedTime < 1f;
			}
			return true;
		}
		return false;
	}

	//============================================================
	/// <summary>
	/// 演出アニメ再生開始
	/// </summary>
	//============================================================
	public void PlayAnim(AnimType type,Action callback = null){
		// A type with no matching array entry changes nothing and does not store the callback.
		if((int)type < AnimArray.Length){
			// An animation still playing is hidden before being replaced. Its callback is dropped
			// because m_anim_callback is overwritten below.
			if(IsPlayAnim()){
				m_anim_play.gameObject.SetActive(false);
			}
			m_anim_play = AnimArray[(int)type];
			m_anim_play.gameObject.SetActive(true);
			m_anim_play.Play("Play",0,0f);	// 最初から再生
			m_anim_callback = callback;
			m_type = type;
			// Cleared so IsPlayAnim reports true until the next LateUpdate, whatever the
			// animator's state time reads now.
			m_anim_check = false;

			if(type == AnimType.START){
				// Keeps the AudioSource returned for the ready voice so FixedUpdate can chain the
				// start voice after it.
				m_audio_start = m_sound.PlayVoice("VO_PAZ_READY");
			}
		}
	}

	//============================================================
	/// <summary>
	/// カウントダウン演出開始
	/// </summary>
	//============================================================
	public void PlayCountDown(int count){

		// With CountDownStart 5, counts 5 and 4 only show the number, counts 3 to 1 also play
		// "VO_COUNT_3" down to "VO_COUNT_1", and 0 hides the label.
		if(0 < count && count <= CountDownStart){
			LabelCountDown.text = count.ToString();
			LabelCountDown.gameObject.SetActive(true);

			// The scale tween is optional; when present it is rewound and replayed so each new
			// count pops again.
			TweenScale tween = LabelCountDown.GetComponent<TweenScale>();
			if(tween != null){
				tween.ResetToBeginning();
				tween.PlayForward();
			}

			// 3カウント
			if(count <= 3){
				m_sound.PlayVoice("VO_COUNT_" + count);
			}
		}
		else{
			LabelCountDown.gameObject.SetActive(false);
		}
	}
}
