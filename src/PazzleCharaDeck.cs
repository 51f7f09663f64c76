/*
 * Drives the character deck panel of the puzzle screen. Once PazzleData reports its data received,
 * Update binds each deck slot's portrait, gauge, skill label and charm background, and hands the
 * character list to PazzleCutin. Block erases feed AddBlockPoint, which spreads charge over every
 * character through AddCharge. A gauge reaching its max calls CallGaugeMax, which lights that slot
 * and shows the making button once all slots are full. Pressing a full slot uses its skill through
 * PazzleSkill and resets its charge, and pressing the making button uses the MAKING slot and
 * counts the use. The character list is the same object PazzleData holds, so charge lives on
 * shared PazzleCharaData entries.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;


/// <summary>
/// Selects the first element whose selector value equals the sequence's minimum or maximum, so ties
/// resolve to the earliest element; an empty sequence throws from First. Min or Max is evaluated
/// again for each element tested.
/// </summary>
public static class IEnumerableExtensions {
	public static Ts FindMin<Ts, Tr>(this IEnumerable<Ts> self, Func<Ts, Tr> sel) {
		return self.First(c => sel(c).Equals(self.Min(sel)));
	}
	public static Ts FindMax<Ts, Tr>(this IEnumerable<Ts> self, Func<Ts, Tr> sel) {
		return self.First(c => sel(c).Equals(self.Max(sel)));
	}
}



public class PazzleCharaDeck : MonoBehaviour {
	/// <summary>
	/// Full scale of every gauge and of PazzleCharaData.Charge; a slot counts as full only when its
	/// charge equals exactly this number.
	/// </summary>
	const int CHARGE_MAX = 100;

	public GameObject[] ObjectDeckArray;
	public GameObject ObjButtonMaking;

	public GameObject RootBg;
	public GameObject RootBgFever;
	public GameObject RootBgFeverEarly;
	public GameObject[] FeverOffArray;

	public GameObject[] ObjActiveSkillArray;

	public UITexture TexMakingName;

	public UILabel[] LabelSkillArray;

	public UISprite[] SpriteCharmBgArray;
	
	/// <summary>
	/// Points per erased block, for normal and fever play; AddBlockPoint turns count times base
	/// into a charge percentage capped by AddPercentLimit.
	/// </summary>
	public int AddPointBase = 10;
	public int AddPointBaseFever = 10;
	public float AddPercentLimit = 30.0f;
	/// <summary>
	/// Read by GetCharaBonusRate: a flat amount per deck character of the piece type, plus a friend
	/// amount that grows by one step per BonusPieceFriendStepLv summed friend levels.
	/// </summary>
	public int BonusPieceChara = 50;
	public int BonusPieceFriend = 5;
	public int BonusPieceFriendStepLv = 20;

	ss_SystemSound m_sound = null;
	
	/// <summary>
	/// Set in Start and cleared after the one-time setup in Update, so setup runs once, on the
	/// first frame where PazzleData has its data.
	/// </summary>
	bool m_setup = false;
	int m_making_count = 0;
	PazzleTime m_time = null;
	PazzleData m_data = null;
	PazzleBlockRoot m_root = null;
	PazzlePause m_pause = null;
	PazzleSkill m_skill = null;
	
	/// <summary>
	/// Replaced in Update by PazzleData's own list; entry i matches ObjectDeckArray[i],
	/// LabelSkillArray[i] and skill slot i.
	/// </summary>
	List<PazzleCharaData> m_chara_data = new List<PazzleCharaData>();
	/// <summary>
	/// Portrait textures bound in SetupButton, kept so Release can destroy them.
	/// </summary>
	List<UITexture> m_chara_tex = new List<UITexture>();

	public int MakingCount {
		get { return m_making_count; }
	}

	void Awake() {
		m_sound = ss_uo.GetSound();

		m_time = FindObjectOfType<PazzleTime>();
		m_data = FindObjectOfType<PazzleData>();
		m_root = FindObjectOfType<PazzleBlockRoot>();
		m_pause = FindObjectOfType<PazzlePause>();
		m_skill = PazzleSkill.Instance;
	}

	// Use this for initialization
	void Start () {
		m_setup = true;
	}

	// Update is called once per frame
	void Update () {
		// PazzleSkill must be set up before SetupButton reads slot data from it; the cut-in then
		// receives the same character list plus the MAKING slot id.
		if( m_setup && m_data.IsRecv() ) {
			m_skill.SetupPazzle();

			m_chara_data = m_data.CharaData;

			SetupButton();

			PazzleCutin cutin = FindObjectOfType<PazzleCutin>();
			cutin.SetupMaking(m_chara_data, m_skill.GetSlotData(PazzleSkill.SkillSlotNum.MAKING).Id);

			m_setup = false;
		}
	}

	void FixedUpdate () {

	}

	void LateUpdate () {

	}

	void SetupButton() {
		// Binds at most the smaller of the deck object count and the character count; extra deck
		// objects stay untouched.
		for( int i = 0; i < ObjectDeckArray.Length; ++i ) {
			if( i >= m_chara_data.Count ) break;
			
			PazzleCharaData data = m_chara_data[i];
			
			GameObject root = ObjectDeckArray[i];
			UITexture tex = ss_uo.FindChild(root, "t_chara_" + i, true).GetComponent<UITexture>();
			tex.mainTexture = CharacterData.Instance.GetCharaTexture(data.CardId, CharacterData.CharaTexType.WHOLE);
			m_chara_tex.Add(tex);

			// When master data lists this card, the portrait root takes the card's position, and
			// its scaling divided by 1000 as a uniform scale, so 1250 gives 1.25 on both x and y.
			if( WebMasterData.Instance.IsRecv ) {
				net.MasterCard mc = WebMasterData.Instance.Master.masterCard.Find((net.MasterCard dt) => { return dt.id == data.CardId; });
				if( mc != null ) {
					GameObject root_tex = ss_uo.FindChild(root, "RootTex", true);

					Vector3 pos = root_tex.transform.localPosition;
					pos.x = mc.unique_position_x;
					pos.y = mc.unique_position_y;
					root_tex.transform.localPosition = pos;

					Vector3 scale = root_tex.transform.localScale;
					scale.x = mc.unique_scaling / 1000.0f;
					scale.y = scale.x;
					root_tex.transform.localScale = scale;
				}
			}

			data.Gauge = ss_uo.FindChild(root, "s_bar", true).GetComponent<ss_ManageValueGauge>();
			// The gauge starts at the current charge truncated to int and calls CallGaugeMax when
			// it reaches its max.
			data.Gauge.Setup(CHARGE_MAX, (int)data.Charge);
			data.Gauge.SetMaxCallback(this.CallGaugeMax);

			data.GaugeMax = ss_uo.FindChild(root, "s_bar_max", true);

			PazzleSkillData sd = m_skill.GetSlotData((PazzleSkill.SkillSlotNum)i);
			// The skill's charge rate is a percentage turned into a multiplier with a floor of
			// 0.01: 150 gives 1.5, and 0 or less gives 0.01, so a positive gain is never zeroed.
			data.ChargeRate = Mathf.Max(sd.ChargeRate / 100.0f, 0.01f);

			LabelSkillArray[i].text = sd.Name;
			// The skill name stays hidden until the slot is full; SetChargeButton toggles it.
			LabelSkillArray[i].gameObject.SetActive(false);

			// The sprite name carries the charm as a two-digit number, so charm 3 selects
			// PZL_info_charm_bg03.
			SpriteCharmBgArray[i].spriteName = "PZL_info_charm_bg" + ((int)data.Charm).ToString("00");
		}

		int making_id = m_skill.GetSlotData(PazzleSkill.SkillSlotNum.MAKING).Id;
		// The making name texture is chosen by the MAKING slot id padded to four digits, so 12
		// loads mkg_name_0012.
		TexMakingName.mainTexture = CommonResourceLoad.LoadTextureMakingName("mkg_name_" + making_id.ToString("0000"));
	}

	public void Release() {
		// Destroys each portrait texture and clears the reference, so a second call skips it.
		for( int i = 0; i < m_chara_tex.Count; ++i ) {
			UITexture tex = m_chara_tex[i];
			if( tex.mainTexture != null ) {
				Destroy(tex.mainTexture);
				tex.mainTexture = null;
			}
		}
	}

	public void AddBlockPoint(int count, PazzleBlock.BlockType type, bool is_fever = false) {
		// No charge is gained while PazzleTime reports stopped.
		if( m_time.IsStop() ) return;

		int base_point = is_fever ? AddPointBaseFever : AddPointBase;
		int point = base_point * count;

		for( int i = 0; i < m_chara_data.Count; ++i ) {
			PazzleCharaData data = m_chara_data[i];
			// Characters whose charm equals the erased block type get 1.5 times the gain. Example:
			// 3 blocks at base 10 give 30 points, so a matching character gets 1.5×30/100 = 0.45
			// and the others 0.3, each capped at AddPercentLimit before AddCharge scales it by
			// ChargeRate.
			float rate = (type == data.Charm) ? 1.5f : 1.0f;
			rate = Mathf.Min(rate * point/100.0f, AddPercentLimit);
			AddCharge(i, rate);
		}
	}

	public void AddCharge(int num, float val) {
		// Out-of-range slots are ignored, and a full slot is skipped, so its effect and max
		// handling are not retriggered. Otherwise charge grows by val × ChargeRate, clamped to
		// 0..CHARGE_MAX; a negative val can drain it to 0, and overshoot lands exactly on 100.
		if( num < m_chara_data.Count ) {
			PazzleCharaData data = m_chara_data[num];
			
			if( data.Charge < CHARGE_MAX ) {
				float adden = (val * data.ChargeRate);
				data.Charge = ss_u.Clamp(data.Charge + adden, 0.0f, (float)CHARGE_MAX);
				data.Gauge.SetValue((int)data.Charge);

				// A gauge child whose name contains _effect, if there is one, restarts from time
				// zero on the state named after that object.
				GameObject obj = ss_uo.FindChildContains(data.Gauge.gameObject, "_effect", false);
				if( obj ) {
					Animator anim = obj.GetComponent<Animator>();
					anim.enabled = true;
					anim.Play(obj.name, 0, 0.0f);
				}
				
				SetChargeButton(num);	
			}
		}
	}

	public void AddCharge(float val) {
		for( int i = 0; i < m_chara_data.Count; ++i ) {
			AddCharge(i, val);
		}
	}

	public void AddChargeMin(float val) {
		AddCharge(GetChargeMinNum(), val);
	}

	public int GetChargeMinNum() {
		// Returns the Num of the least-charged character, the earliest one on ties; an empty list
		// throws.
		return  m_chara_data.FindMin(c => c.Charge).Num;
	}

	bool SetChargeButton(int num) {
		bool result = false;

		// Shows the max indicator and skill name exactly when CheckChargeFull holds and hides them
		// otherwise, so it also clears them after a reset.
		if( num < m_chara_data.Count ) {
			result = CheckChargeFull(num);
			m_chara_data[num].GaugeMax.SetActive(result);
			LabelSkillArray[num].gameObject.SetActive(result);
		}

		return result;
	}

	void CallGaugeMax(GameObject obj) {
		// The gauge's grandparent name is split on underscores and its third part parsed as the
		// slot index, so a name shaped like deck_chara_1 gives slot 1. Fewer than three parts does
		// nothing, and a non-numeric part throws.
		string[] objName = obj.transform.parent.parent.name.Split('_');
		if( objName.Length > 2 ) {
			int num = int.Parse(objName[2]);
			bool is_full = SetChargeButton(num);
			if( is_full ) {
				// The making button appears only when this slot and every other slot are full.
				if( CheckChargeFull() ) {
					ActiveMaking();
				}
			}

			// The voice plays for the slot even when CheckChargeFull rejected it.
			m_sound.PlayVoice("VO_SKILL_MAX_" + num);
		}
	}

	public PazzleCharaData GetData(int num) {
		if( num < m_chara_data.Count ) {
			return m_chara_data[num];
		}
		return null;
	}

	public bool CheckChargeFull(int num) {
		if( num < m_chara_data.Count ) {
			PazzleCharaData data = m_chara_data[num];
			// Both the gauge rate and the stored charge must be exactly full, so a gauge drawn at
			// max while the fractional charge is below 100 does not count.
			return data.Gauge.GetRate() == 1.0f && data.Charge == PazzleCharaDeck.CHARGE_MAX;
		}
		return false;
	}

	public bool CheckChargeFull() {
		// Starts true, so with no characters this reports full.
		bool result = true;
		for( int i = 0; i < m_chara_data.Count; ++i ) {
			result &= CheckChargeFull(i);
		}
		return result;
	}

	/// <summary>
	/// Clears the charge and gauge, then hides the max indicator. For the listed skill types the
	/// slot's active-skill object is shown; NONE and other types leave it as it is.
	/// </summary>
	public void ResetCharge(int num, PazzleSkill.SkillType type = PazzleSkill.SkillType.NONE) {
		if( num < m_chara_data.Count ) {
			PazzleCharaData data = m_chara_data[num];

			data.Charge = 0.0f;
			data.Gauge.SetValue(0);

			SetChargeButton(num);

			if( type != PazzleSkill.SkillType.NONE ) {
				GameObject obj = ObjActiveSkillArray[num];
				switch( type ) {
					case PazzleSkill.SkillType.TIME_STOP:
					case PazzleSkill.SkillType.LOT_DOWN:
					case PazzleSkill.SkillType.PAIR:
					case PazzleSkill.SkillType.GIRTH:
					case PazzleSkill.SkillType.LOT_DESIGN:
						SetSkillActive(num, true);
					break;
				}
			}
		}
	}
	
	public void ResetCharge() {
		for( int i = 0; i < m_chara_data.Count; ++i ) {
			ResetCharge(i);
		}
	}

	public void ActiveMaking() {
		ObjButtonMaking.SetActive(true);
	}

	public void DisableMaking() {
		ObjButtonMaking.SetActive(false);
	}

	/// <summary>
	/// Fever shows the fever background and hides every FeverOffArray object, the early fever
	/// background and the making button. Leaving fever restores the normal background and shows the
	/// making button whatever the charge.
	/// </summary>
	public void SetBgActive(bool is_fever) {
		RootBg.gameObject.SetActive(!is_fever);
		RootBgFever.gameObject.SetActive(is_fever);

		for( int i = 0;  i < FeverOffArray.Length; ++i ) {
			FeverOffArray[i].SetActive(!is_fever);
		}

		if( is_fever ) {
			RootBgFeverEarly.SetActive(false);
			DisableMaking();
		}
		else {
			ActiveMaking();
		}
	}

	/// <summary>
	/// Negative types give 0. Example with BonusPieceChara 50, BonusPieceFriend 5 and step 20: one
	/// deck character of the type adds 50, and friend levels summing to 25 give (25-1)/20+1 = 2
	/// steps, adding 10, for 60 in all. Sums from 1 to 20 give one step.
	/// </summary>
	public int GetCharaBonusRate(int chara_type) {
		int result = 0;
		if( chara_type >= 0 ) {
			int friend_bonus = 0;
			for( int i = 0; i < m_chara_data.Count; ++i ) {
				PazzleCharaData data = m_chara_data[i];
				if( data.CharaId == chara_type ) {
					result += BonusPieceChara;
				}
				for( int j = 0; j < data.Friends.Length; ++j ) {
					CharacterFriendData fd = data.Friends[j];
					if( fd.PieceId == chara_type ) {
						friend_bonus += fd.Level;
					}
				}
			}
			if( friend_bonus > 0 ) {
				int friend_rate = (friend_bonus-1)/BonusPieceFriendStepLv + 1;
				result += friend_rate * BonusPieceFriend;
			}
		}
		return result;
	}

#region Button
	public void PushDeckChara(GameObject self) {
		// Button object names carry the slot index as their third underscore part. While paused,
		// the press opens that character's status instead of using a skill.
		string[] objName = self.name.Split('_');
		if( objName.Length > 2 ) {
			int num = int.Parse(objName[2]);

			ss_u.PRINT("PushDeckChara : " + num);

			if( m_pause.IsPause() ) {
				m_pause.PushCharaStatus(num);
				return;
			}
			
			// Presses are dropped when IsBusy(true, true) is false or an auto erase is playing.
			if( ! m_time.IsBusy(true, true) ) return;
			if( m_root.IsAutoErasePlay() ) return;

			if( CheckChargeFull(num) ) {
				// Slots 0 to 2 hand UseSkill the callback that hides their active-skill object,
				// and other slots pass null. Charge is reset only when UseSkill returns a type
				// other than NONE.
				Action[] end_act = new Action[] {
					DisableSkill0,
					DisableSkill1,
					DisableSkill2,
				};
				Action act = (num < end_act.Length) ? end_act[num] : null;
				PazzleSkill.SkillType type = m_skill.UseSkill((PazzleSkill.SkillSlotNum)num, act);
				if( type != PazzleSkill.SkillType.NONE ) {
					ResetCharge(num, type);
				}
			}
		}
	}

	public void PushMaking() {
		ss_u.PRINT("PushMaking");
		if( ! m_time.IsBusy(true, true) ) return;
		if( m_root.IsAutoErasePlay() ) return;

		// A successful use hides the button and counts toward MakingCount; NONE leaves both alone.
		PazzleSkill.SkillType type = m_skill.UseSkill(PazzleSkill.SkillSlotNum.MAKING, null);
		if( type != PazzleSkill.SkillType.NONE ) {
			DisableMaking();
			m_making_count += 1;
		}
	}
#endregion

#region Skill
	void SetSkillActive(int num, bool active) {
		// Indices outside ObjActiveSkillArray are ignored.
		if( num < ObjActiveSkillArray.Length ) {
			ObjActiveSkillArray[num].SetActive(active);
		}
	}
	void DisableSkill0() {
		SetSkillActive(0, false);
	}
	void DisableSkill1() {
		SetSkillActive(1, false);
	}
	void DisableSkill2() {
		SetSkillActive(2, false);
	}
#endregion
}
