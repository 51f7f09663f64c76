/*
 * Updates the puzzle info panel: the score, beat count, remaining seconds, coin total, present-box
 * icons and fever transition animations. Score and coins go through ss_ManageValueCounter
 * components on their labels, while the other fields are written as label text directly. IsBusy
 * reports whether either counter is still busy. The coin label is optional: when LabelMoney is
 * unassigned, the coin counter stays null and both coin updates and busy checks skip it.
 */
using UnityEngine;

/// <summary>
/// パズル画面の情報パネル制御
/// </summary>
public class PazzlePanelInfo : MonoBehaviour
{
	public UILabel LabelScore;
	public UILabel LabelBeat;
	public UILabel LabelGameSec;
	public UILabel LabelMoney;
	/// <summary>
	/// One sprite per present-box slot, addressed by the num argument of UpdatePresentBox.
	/// </summary>
	public UISprite[] SpriteBoxArray;
	public UIButton ButtonPause;

	public Animator AnimPartition;
	public Animator AnimFeverFrame;

	ss_ManageValueCounter m_score_counter;
	ss_ManageValueCounter m_money_counter;

	//============================================================
	/// <summary>
	/// 起動
	/// </summary>
	//============================================================
	void Awake()
	{
		// LabelScore must carry an ss_ManageValueCounter, because score updates and IsBusy use it
		// without a null check.
		m_score_counter = LabelScore.GetComponent<ss_ManageValueCounter>();

		// 聖域争奪戦では使用しない
		if(LabelMoney != null){
			m_money_counter = LabelMoney.GetComponent<ss_ManageValueCounter>();
		}
	}

	//============================================================
	/// <summary>
	/// 開始
	/// </summary>
	//============================================================
	void Start()
	{
	}

	//============================================================
	/// <summary>
	/// 更新
	/// </summary>
	//============================================================
	void Update()
	{
	}

	//============================================================
	/// <summary>
	/// 固定更新
	/// </summary>
	//============================================================
	void FixedUpdate()
	{
	}

	//============================================================
	/// <summary>
	/// 後更新
	/// </summary>
	//============================================================
	void LateUpdate()
	{
	}

	//============================================================
	/// <summary>
	/// スコア欄更新
	/// </summary>
	//============================================================
	public void UpdateLabelScore(int val)
	{
		// Passes the value to the counter component instead of writing the label text.
		m_score_counter.SetValue(val);
	}

	//============================================================
	/// <summary>
	/// 金貨欄更新
	/// </summary>
	//============================================================
	public void UpdateLabelMoney(int val)
	{
		if(m_money_counter != null){
			m_money_counter.SetValue(val);
		}
	}

	//============================================================
	/// <summary>
	/// 拍子欄更新
	/// </summary>
	//============================================================
	public void UpdateLabelBeat(int count,int max)
	{
		// A count of 3 and a max of 8 display as "3 / 8".
		LabelBeat.text = count + " / " + max;
	}

	//============================================================
	/// <summary>
	/// 秒数欄更新
	/// </summary>
	//============================================================
	public void UpdateLabelGameSec(int sec)
	{
		// Concatenating with string.Empty turns the int into its decimal text.
		LabelGameSec.text = string.Empty + sec;
	}

	//============================================================
	/// <summary>
	/// プレゼントボックス更新
	/// </summary>
	//============================================================
	public void UpdatePresentBox(int num,int val)
	{
		// A slot index at or past the array length is ignored. For val 2 the slot shows sprite
		// "PZL_info_box_2" and is made visible.
		if(num < SpriteBoxArray.Length){
			SpriteBoxArray[num].spriteName = "PZL_info_box_" + val;
			SpriteBoxArray[num].gameObject.SetActive(true);
		}
	}

	//============================================================
	/// <summary>
	/// フィーバー演出再生
	/// </summary>
	//============================================================
	public void PlayFeverAnim(bool is_start){

		// The partition animator is re-enabled and the fever frame activated in both directions
		// before the clips are started from their first frame.
		AnimPartition.enabled = true;// アニメ再生
		AnimFeverFrame.gameObject.SetActive(true);

		// Starting fever moves the partition out and the fever frame in; ending it plays the
		// reverse pair.
		if(is_start){
			AnimPartition.Play("p_partition_out",0,0f);
			AnimFeverFrame.Play("p_fever_frame_in",0,0f);
		}
		else{
			AnimPartition.Play("p_partition_in",0,0f);
			AnimFeverFrame.Play("p_fever_frame_out",0,0f);
		}
	}

	//============================================================
	/// <summary>
	/// 更新中か
	/// </summary>
	//============================================================
	public bool IsBusy()
	{
		// The coin counter only counts when it exists, so with no coin label this reduces to the
		// score counter's state.
		return	m_score_counter.IsBusy() ||
				(m_money_counter != null && m_money_counter.IsBusy());
	}
}
