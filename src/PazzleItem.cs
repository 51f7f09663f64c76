/*
 * Applies item pickups from present blocks. GetPresentBlock maps the block's item type to a locus
 * target, and if a locus starts, it queues the item box. That locus's end callback, GetItem(),
 * applies the oldest queued box. If the type has no target or no locus is free, the effect applies
 * at once. Effects raise tension, charge, game time or coins, or count a present by rank and
 * record its id and amount for GetPresentArray and GetPresentNumArray.
 */
using System.Collections.Generic;
using UnityEngine;

public class PazzleItem : MonoBehaviour
{
	public enum ItemType
	{
		TENSION_UP,
		CHARGE,
		CHARGE_ALL,
		TIME_5,
		COIN,
		PRESENT_N,
		PRESENT_R,
		PRESENT_P,
		PRESENT_S,
		VALUE,
	}

	public const int PAZZLE_ITEM_COUNT = 5;
	/// <summary>
	/// The upper bound for each rank's count in m_present.
	/// </summary>
	public int PresentMax = 9;
	/// <summary>ゲージフィーバー時のチャージ加算量</summary>
	public int TensionUpValue = 3;
	/// <summary>個別加算量</summary>
	public int ChargeUpValue = 50;
	/// <summary>全体加算量</summary>
	public int ChargeAllUpValue = 50;
	public int AddCoin = 100;

	/// <summary>
	/// PAZZLE_ITEM_COUNT - 1 = 4 slots, one each for PRESENT_N, PRESENT_R, PRESENT_P and PRESENT_S.
	/// </summary>
	private int[] m_present = new int[(PAZZLE_ITEM_COUNT - 1)];
	private List<PazzleTelopBox> m_list_get = new List<PazzleTelopBox>();
	private List<string> m_list_get_present = new List<string>();
	private List<int> m_list_get_present_num = new List<int>();
	/// <summary>
	/// The number of present pickups so far. It picks the flight target PRESENT_0 onward, clamped
	/// to the last slot, so the fifth present and every later one fly to PRESENT_3. Nothing in this
	/// class resets it.
	/// </summary>
	private int m_present_locus;

	private PazzlePanelInfo m_info;
	private PazzleLocus m_locus;
	private PazzleTensionGauge m_tension;
	private PazzleCharaDeck m_chara_deck;
	private PazzleTime m_time;
	private PazzleScore m_score;

	public int[] Present {
		get { return this.m_present; }
	}

	void Awake()
	{
		this.m_info = GameObject.FindObjectOfType<PazzlePanelInfo>();
		this.m_locus = GameObject.FindObjectOfType<PazzleLocus>();
		this.m_tension = GameObject.FindObjectOfType<PazzleTensionGauge>();
		this.m_chara_deck = GameObject.FindObjectOfType<PazzleCharaDeck>();
		this.m_time = GameObject.FindObjectOfType<PazzleTime>();
		this.m_score = GameObject.FindObjectOfType<PazzleScore>();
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
	}

	/// <summary>
	/// ブロックの消去
	/// </summary>
	public void GetPresentBlock(PazzleBlock block)
	{
		if (block.Type == PazzleBlock.BlockType.PRESENT) {
			int next = block.Present;
			PazzleLocus.PosType pos = PazzleLocus.PosType.VALUE;
			switch(block.ItemBox.ItemType) {
			case ItemType.TENSION_UP:
				pos = PazzleLocus.PosType.TENSION;
				break;
			case ItemType.CHARGE:
				// The value added to CHARA_C selects the target, so an offset of 1 gives CHARA_L.
				pos = PazzleLocus.PosType.CHARA_C + this.m_chara_deck.GetChargeMinNum();
				break;
			case ItemType.CHARGE_ALL:
				pos = PazzleLocus.PosType.CHARA_ALL;
				break;
			case ItemType.TIME_5:
				pos = PazzleLocus.PosType.TIME;
				break;
			case ItemType.COIN:
				pos = PazzleLocus.PosType.COIN;
				break;
			case ItemType.PRESENT_N:
			case ItemType.PRESENT_R:
			case ItemType.PRESENT_P:
			case ItemType.PRESENT_S:
				int num = ss_u.Clampi(this.m_present_locus++, 0, this.Present.Length -1);
				pos = PazzleLocus.PosType.PRESENT_0 + num;
				break;
			}
			bool played = false;
			if (pos != PazzleLocus.PosType.VALUE) {
				// The callback takes the box at the front of the queue, not necessarily the box
				// whose flight has just ended.
				played = this.m_locus.Play(block.transform.localPosition, pos, this.GetItem);
				if (played) {
					this.m_list_get.Add(block.ItemBox);
				}
			}
			if (!played) {
				this.GetItem(block.ItemBox);
			}
			// The sound plays at pickup, before any delayed effect arrives.
			ss_uo.GetSound().PlaySe("ITEM_GET");
		}
	}

	private void GetItem()
	{
		if (this.m_list_get.Count > 0) {
			this.GetItem(this.m_list_get[0]);
			this.m_list_get.RemoveAt(0);
		}
	}

	private void GetItem(PazzleTelopBox box)
	{
		switch(box.ItemType) {
		case ItemType.TENSION_UP:
			this.m_tension.AddValue(this.TensionUpValue, false);
			break;
		case ItemType.CHARGE:
			// Charge and time items are dropped without effect while the timer is not running.
			if (!this.m_time.IsPlay()) break;
			this.m_chara_deck.AddChargeMin(this.ChargeUpValue);
			break;
		case ItemType.CHARGE_ALL:
			if (!this.m_time.IsPlay()) break;
			this.m_chara_deck.AddCharge(this.ChargeAllUpValue);
			break;
		case ItemType.TIME_5:
			if (!this.m_time.IsPlay()) break;
			this.m_time.AddGameSec(5);
			break;
		case ItemType.COIN:
			this.m_score.AddMoney(this.AddCoin);
			break;
		case ItemType.PRESENT_N:
		case ItemType.PRESENT_R:
		case ItemType.PRESENT_P:
		case ItemType.PRESENT_S:
			this.AddPresent(box);
			break;
		}
	}

	/// <summary>
	/// ブロック消去による効果
	/// /アイテム加算
	/// </summary>
	private void AddPresent(PazzleTelopBox box)
	{
		int num = (int)ItemType.PRESENT_N;
		// The rank index is counted from PRESENT_N, so PRESENT_R gives 1 and PRESENT_S gives 3.
		num = (int)box.ItemType - num;
		if (num < this.m_present.Length) {
			this.m_present[num] = ss_u.Clampi(this.m_present[num] + 1, 0, this.PresentMax);
			// The count before the Add is this present's zero-based position in pickup order.
			this.m_info.UpdatePresentBox(this.m_list_get_present.Count, num);
			this.m_list_get_present.Add(box.ItemId);
			this.m_list_get_present_num.Add(box.ItemNum);
		}
	}

	public string[] GetPresentArray()
	{
		return this.m_list_get_present.ToArray();
	}

	public int[] GetPresentNumArray()
	{
		return this.m_list_get_present_num.ToArray();
	}

	public bool HaveGetItem()
	{
		// True while some picked items are still waiting for their locus to end.
		return this.m_list_get.Count > 0;
	}
}
