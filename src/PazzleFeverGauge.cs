/*
 * Drives a fever gauge whose limit and time reward change at each fill. Setup loads the per-fill
 * limits and seconds and arms the main gauge's limit-over callback. Each time that gauge fills,
 * UpdateLimitOver passes the seconds for the current fill to the callback set through
 * SetValueMaxCallback, if one is set, and animates a "+ N 秒" label. It then sets up both gauges
 * again with the next limit, and the last entry is reused once the lists run out.
 */
using System.Collections.Generic;
using UnityEngine;

public class PazzleFeverGauge : MonoBehaviour
{
	public GameObject Root;
	public ss_ManageValueGauge Gauge;
	public ss_ManageValueGauge GaugeSub;
	public UILabel LabelSec;
	public UILabel LabelSecAdd;

	/// <summary>
	/// Counts the fills since the last Setup or SetActive(true), and indexes both lists.
	/// </summary>
	private int m_limit_count;//数を増やすタイミング
	private List<int> m_list_limit = new List<int>();
	private List<int> m_list_sec = new List<int>();
	private System.Action<int> m_callback_max;

	public void SetValueMaxCallback(System.Action<int> func)
	{
		this.m_callback_max = func;
	}
	
	// Use this for initialization
	void Awake()
	{
	}

	// Use this for initialization
	void Start()
	{
	}
	
	// Update is called once per frame
	void Update()
	{
		
	}

	void FixedUpdate()
	{
	}

	void LateUpdate()
	{
		if (!this.Root.activeSelf) return;
	}

	public void SetActive(bool active)
	{
		this.Root.SetActive(active);
		if (active) {
			this.m_limit_count = 0;
		}
	}

	public void Setup(int[] limit_array, int[] sec_array, int score_def = 0)
	{
		// An empty limit_array leaves the previous setup in place. sec_array can differ in length
		// because each list is clamped to its own size.
		if (limit_array.Length > 0) {
			this.m_list_limit.Clear();
			this.m_list_limit.AddRange(limit_array);
			this.m_list_sec.Clear();
			this.m_list_sec.AddRange(sec_array);

			this.m_limit_count = 0;
			this.Gauge.Setup(this.m_list_limit[0], score_def);
			// Only the main gauge gets the callback; GaugeSub just mirrors its limits.
			this.Gauge.SetCallLimitOver(UpdateLimitOver);
			if (this.GaugeSub != null) {
				this.GaugeSub.Setup(this.m_list_limit[0], score_def);
			}
		}
	}

	public void Reset(int reset_score = 0)
	{
		this.Gauge.SetValue(reset_score);
		if (this.GaugeSub != null) {
			this.GaugeSub.SetValue(reset_score);
		}
	}

	/// <summary>ゲージの上限値を変更</summary>
	public void ChangeLimitScore(int num, int score)
	{
		// This only writes the list. The running gauge keeps its limit until UpdateLimitOver
		// reaches fill num, and a later Setup replaces the whole list. Scores of 0 or less are
		// ignored.
		if (num < this.m_list_limit.Count && score > 0) {
			this.m_list_limit[num] = score;
		}
	}

	/// <summary>時間増加量を変更</summary>
	public void ChangeSecAdd(int num, int sec)
	{
		if (num < this.m_list_sec.Count) {
			this.m_list_sec[num] = sec;
		}
	}

	public void AddValue(int val)
	{
	}

	/// <summary>
	/// 残り時間の表示
	/// </summary>
	public void SetTimeLabel(int sec)
	{
		this.LabelSec.text = string.Empty + sec;
	}

	/// <summary>
	/// ゲージが最大になると増える
	/// </summary>
	private void UpdateLimitOver()
	{
		this.UpdateLimitOver(0);
	}
	
	private void UpdateLimitOver(int def)
	{
		if (this.m_callback_max != null) {
			// With seconds {10,5}, the first fill gives 10, and the second and every later fill
			// give 5.
			int sec = this.m_list_sec[ss_u.Clampi(this.m_limit_count, 0, this.m_list_sec.Count -1)];
			this.m_callback_max(sec);
			this.LabelSecAdd.text = "+ " + sec + " 秒";
			Animator anim = this.LabelSecAdd.GetComponent<Animator>();
			anim.enabled = true;
			anim.Play("TimeAdd", 0, 0f);
		}
		// The count advances whether or not a callback is set. The gauges restart at def, which is
		// 0 when the limit-over callback fires.
		this.m_limit_count++;
		int num = ss_u.Clampi(this.m_limit_count, 0, this.m_list_limit.Count -1);
		this.Gauge.Setup(this.m_list_limit[num], def);
		if (this.GaugeSub != null) {
			this.GaugeSub.Setup(this.m_list_limit[num], def);
		}
	}
}
