/*
 * Plays one cut-in animation at a time and reports when it ends. Play selects the Animator at the
 * CutinType ordinal and shows it, sets its label when text is given, and for SINGLE fills in a
 * slot's portrait and skill texts. LateUpdate watches layer 0 until normalized time reaches 1,
 * then runs the callback, hides the object and clears the current animator, so IsPlay turns false.
 * SetupMaking loads the making textures that Release later destroys.
 */
using UnityEngine;
using System;
using System.Linq;
using System.Collections.Generic;



public class PazzleCutin : MonoBehaviour {
	public enum CutinType {
		KASIKOMA,
		SINGLE,
		MAKING,
		EXCELLENT,
		VALUE,
	}

	public Animator[] AnimArray;

	public UITexture[] TexMakingCharaArray;
	public UITexture TexMakingBg;
	public UITexture TexMakingName;

	Animator m_anim;
	Action m_end_callback;
	/// <summary>
	/// Holds VALUE until the first Play.
	/// </summary>
	CutinType m_type = CutinType.VALUE;

	public CutinType Type {
		get { return m_type; }
	}

	void Awake() {

	}

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	}

	void LateUpdate() {
		if( m_anim != null ) {
			if( m_anim.GetCurrentAnimatorStateInfo(0).normalizedTime >= 1.0f ) {
				if( m_end_callback != null ) {
					m_end_callback();
				}
				m_anim.gameObject.SetActive(false);
				m_anim = null;
			}
		}
	}

	public void SetupMaking(List<PazzleCharaData> chara_list, int making_id) {
		for( int i = 0; i < TexMakingCharaArray.Length; ++i ) {
			if( i >= chara_list.Count ) break;
			PazzleCharaData data = chara_list[i];
			TexMakingCharaArray[i].mainTexture = CharacterData.Instance.GetCharaTexture(data.CardId, CharacterData.CharaTexType.WHOLE);
		}

		// Background and name textures are chosen by the making id padded to four digits.
		TexMakingBg.mainTexture = CommonResourceLoad.LoadTextureMakingBg("mkg_bg_" + making_id.ToString("0000"));
		TexMakingName.mainTexture = CommonResourceLoad.LoadTextureMakingName("mkg_name_" + making_id.ToString("0000"));
	}
	
	public void Release() {
		if( TexMakingBg.mainTexture != null ) {
			Destroy(TexMakingBg.mainTexture);
			TexMakingBg.mainTexture = null;
		}
		if( TexMakingName.mainTexture != null ) {
			Destroy(TexMakingName.mainTexture);
			TexMakingName.mainTexture = null;
		}
	}

	public void Play(CutinType type, int param = 0, string text = null, Action callback = null) {
		// Calls made while a cut-in runs are ignored. A type with no Animator in AnimArray records
		// the type but plays nothing and sets no callback.
		if( ! IsPlay() ) {
			m_type = type;

			if( (int)type < AnimArray.Length ) {
				m_anim = AnimArray[(int)type];
				m_anim.gameObject.SetActive(true);

				if( text != null ) {
					// Text goes to the first UILabel found under the animator.
					UILabel label = m_anim.GetComponentInChildren<UILabel>();
					label.text = text;
				}

				switch( m_type ) {
					case CutinType.SINGLE:
						SetCharaSingle(m_anim, param);
					break;
				}

				m_end_callback = callback;
			}
		}
	}

	public bool IsPlay() {
		return m_anim != null;
	}

	void SetCharaSingle(Animator anim, int num) {
		// The portrait is taken from the first UITexture under the deck slot, not loaded again;
		// the skill name and description come from skill slot num.
		UITexture tex = anim.GetComponentInChildren<UITexture>();

		PazzleCharaDeck deck = FindObjectOfType<PazzleCharaDeck>();
		if( num < deck.ObjectDeckArray.Length ) {
			tex.mainTexture = deck.ObjectDeckArray[num].GetComponentInChildren<UITexture>().mainTexture;
		}
		
		PazzleSkillData sd = PazzleSkill.Instance.GetSlotData((PazzleSkill.SkillSlotNum)num);
		if( sd != null ) {
			UILabel name_label = anim.FindDeep("l_msg").GetComponent<UILabel>();
			UILabel skill_label = anim.FindDeep("l_skill_text").GetComponent<UILabel>();
			name_label.text = sd.Name;
			skill_label.text = sd.Desc;
		}
	}
}
