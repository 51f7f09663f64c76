/*
 * Tracks fever combos, which are sets of character types that pay a bonus once blocks of every
 * type in a set have been entered in a row. On Start, RecvServer builds the base pattern list from
 * the received master data, or from the inspector debug array if nothing was received.
 * SetActive(true) narrows that list to the patterns whose characters can appear now, and it resets
 * the chain and its display. EntryBlock then feeds each block's character type into EntryPattern,
 * which grows, restarts or completes the chain. On completion the success animation runs, and
 * LateUpdate waits for it to end before it flies a score locus whose end callback adds the bonus.
 */
using System.Collections.Generic;
using UnityEngine;
using net;

[System.Serializable]
public class PazzleFeverComboData
{
	public string Id = string.Empty;//DBのID
	public string Name = string.Empty;
	public int Bonus;
	public bool Active = true;
	/// <summary>
	/// Character type numbers that must all be in the chain. Matching uses Contains, so the order
	/// of entry does not matter.
	/// </summary>
	public int[] Pattern;
}

public class PazzleFeverCombo : MonoBehaviour
{
	public GameObject Root;
	/// <summary>
	/// 成功時のアニメ
	/// </summary>
	public Animator AnimSuccess;
	public Animator[] AnimTelopArray;
	public UILabel LabelTeamName;
	public UILabel LabelScoreAdd;
	public GameObject RootSpriteChara;
	public GameObject[] RootStepArray;
	public UISprite[] SpriteCharaArray;
	public PazzleFeverComboData[] DebugComboArray;
	/// <summary>
	/// Horizontal spacing used by SetupCharaSprite. With 3 sprites and a value of 50, the sprite
	/// root's x becomes -50 * (3 - 1) = -100.
	/// </summary>
	public int CharaDistance = 50;

	private PazzleFeverComboData m_success;
	/// <summary>
	/// Rebuilt from m_list_base on every SetActive(true), so it only holds patterns that passed the
	/// lot or board checks at that moment.
	/// </summary>
	private List<PazzleFeverComboData> m_list = new List<PazzleFeverComboData>();//有効なコンボリスト
	private List<PazzleFeverComboData> m_list_base = new List<PazzleFeverComboData>();//設定コンボリスト
	/// <summary>
	/// Non-null only while the success animation is showing. LateUpdate clears it when the
	/// animation ends, after starting the score flight.
	/// </summary>
	private Animator m_anim;
	private int m_telop_num;
	/// <summary>
	/// Character types in entry order. Index i drives RootStepArray[i] and SpriteCharaArray[i].
	/// </summary>
	private List<int> m_chain = new List<int>();
	/// <summary>
	/// Holds the bonus from success until the score locus ends and AddComboBonus adds it.
	/// </summary>
	private int m_bonus_score;
	private bool m_active;

	private CharacterData m_chara_data;
	private PazzleLocus m_locus;
	private PazzleScore m_score;

	void Awake()
	{
		this.m_chara_data = CharacterData.Instance;
		this.m_locus = GameObject.FindObjectOfType<PazzleLocus>();
		this.m_score = GameObject.FindObjectOfType<PazzleScore>();
	}

	// Use this for initialization
	void Start()
	{
		this.RecvServer();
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
		if (!this.m_active) return;

		Animator anim = this.m_anim;
		if (anim != null) {
			// A normalizedTime of 1 or more means the current layer-0 state has played through
			// once. Only then is the bonus flight started, so the bonus lands when the flight
			// ends, not when the combo completes.
			if (anim.GetCurrentAnimatorStateInfo(0).normalizedTime >= 1f) {
				this.LabelTeamName.gameObject.SetActive(false);
				anim.gameObject.SetActive(false);
				this.SetupCharaSprite(false);
				this.m_locus.PlayScore(new Vector2(0, 250), this.AddComboBonus);
				this.m_anim = null;
			}
		}
	}

	private void RecvServer()
	{
		// Server entries are always marked Active. The debug fallback keeps only the entries whose
		// Active flag is set in the inspector.
		if (WebMasterData.Instance.IsRecv) {
			List<MasterCombo> recv_list = WebMasterData.Instance.Master.masterCombo;
			for (int i = 0; i < recv_list.Count; i++) {
				MasterCombo recv = recv_list[i];
				if (!WebMasterData.CheckDataType(recv.data_type)) continue;

				PazzleFeverComboData data = new PazzleFeverComboData();
				data.Id = recv.id;
				data.Name = recv.name;
				data.Bonus = recv.point;
				data.Active = true;
				List<int> list = new List<int>();
				// Up to six character slots are read and empty ids are skipped, so a pattern holds
				// 0 to 6 entries.
				if (!string.IsNullOrEmpty(recv.character1_id)) {
					list.Add(CharacterCardData.GetCharaNumber(recv.character1_id));
				}
				if (!string.IsNullOrEmpty(recv.character2_id)) {
					list.Add(CharacterCardData.GetCharaNumber(recv.character2_id));
				}
				if (!string.IsNullOrEmpty(recv.character3_id)) {
					list.Add(CharacterCardData.GetCharaNumber(recv.character3_id));
				}
				if (!string.IsNullOrEmpty(recv.character4_id)) {
					list.Add(CharacterCardData.GetCharaNumber(recv.character4_id));
				}
				if (!string.IsNullOrEmpty(recv.character5_id)) {
					list.Add(CharacterCardData.GetCharaNumber(recv.character5_id));
				}
				if (!string.IsNullOrEmpty(recv.character6_id)) {
					list.Add(CharacterCardData.GetCharaNumber(recv.character6_id));
				}
				data.Pattern = list.ToArray();
				this.m_list_base.Add(data);
			}
		} else {
			for (int i = 0; i < this.DebugComboArray.Length; i++) {
				PazzleFeverComboData data = this.DebugComboArray[i];
				if (data.Active) {
					this.m_list_base.Add(data);
				}
			}
		}
	}

	/// <summary>
	/// 有効な組み合わせリストの作成
	/// </summary>
	private void CreateComboActiveList()
	{
		this.m_list.Clear();

		// A pattern qualifies only if every one of its characters is in a single source: the main
		// lot list, the sub lot list while IsBusySub is true, or the blocks on the board. A
		// pattern with two characters in the lot and a third only on the board fails all three
		// checks.
		PazzleBlockLot lot = GameObject.FindObjectOfType<PazzleBlockLot>();
		for (int i = 0; i < this.m_list_base.Count; i++) {
			PazzleFeverComboData data = this.m_list_base[i];
			if (this.CheckComboActiveLot(data, lot.List)) {
				this.m_list.Add(data);
			} else if (lot.IsBusySub() && this.CheckComboActiveLot(data, lot.ListSub)) {
				this.m_list.Add(data);
			} else if (this.CheckComboActiveBlock(data)) {
				this.m_list.Add(data);
			}
		}
	}

	/// <summary>
	/// 有効かのチェック(抽選済み)
	/// </summary>
	private bool CheckComboActiveLot(PazzleFeverComboData data, List<PazzleBlockLotData> list)
	{
		int chk = 0;
		// Each pattern entry is checked on its own, so duplicate entries in Pattern can all match
		// the same lot entry. An empty pattern passes because 0 equals 0.
		for (int pi = 0; pi < data.Pattern.Length; pi++) {
			int chara_type = data.Pattern[pi];
			if (list.Find((PazzleBlockLotData dt)=>{
				return dt.CharaType == chara_type;
			}) != null) {
				chk++;
			}
		}
		if (chk == data.Pattern.Length) {
			return true;
		}
		return false;
	}

	/// <summary>
	/// 有効かのチェック(出現済み)
	/// </summary>
	private bool CheckComboActiveBlock(PazzleFeverComboData data)
	{
		PazzleBlockRoot block_root = GameObject.FindObjectOfType<PazzleBlockRoot>();
		int chk = 0;
		for (int pi = 0; pi < data.Pattern.Length; pi++) {
			int chara_type = data.Pattern[pi];
			if (block_root.List.Find((PazzleBlock dt)=>{
				return dt.CharaType == chara_type;
			}) != null) {
				chk++;
			}
		}
		if (chk == data.Pattern.Length) {
			return true;
		}
		return false;
	}

	public void SetActive(bool active)
	{
		this.m_active = active;

		if (active) {
			this.CreateComboActiveList();
			this.m_chain.Clear();
			this.SetupCharaSprite(false);
			for (int i = 0; i < this.AnimTelopArray.Length; i++) {
				this.AnimTelopArray[i].gameObject.SetActive(false);
			}
			for (int i = 0; i < this.RootStepArray.Length; i++) {
				this.RootStepArray[i].SetActive(false);
			}
			this.m_telop_num = 0;
		} else {
			// Clearing m_anim stops LateUpdate from starting the score flight, so a bonus still
			// waiting for its animation is not added.
			this.LabelTeamName.gameObject.SetActive(false);
			if (this.m_anim != null) {
				this.m_anim.gameObject.SetActive(false);
				this.m_anim = null;
			}
		}
		this.Root.SetActive(active);
	}

	public bool IsActive()
	{
		return this.m_active;
	}

	/// <summary>
	/// ブロックのエントリー
	/// </summary>
	/// <returns>増やしたチェイン数</returns>
	public int EntryBlock(PazzleBlock block)
	{
		// Every path returns 0.
		if (!this.m_active) return 0;

		this.m_success = this.EntryPattern(block.CharaType);
		if (this.m_success != null) {
			this.LabelScoreAdd.text = this.m_success.Bonus.ToString();
			this.PlayNameTelop(this.m_success.Name, Color.yellow, 48);
			// Setting m_anim hands the animation to LateUpdate, which finishes the sequence.
			this.m_anim = this.AnimSuccess;
			this.m_anim.gameObject.SetActive(true);
			ss_uo.GetSound().PlaySe("FEVER_COMBO");
			this.m_bonus_score = this.m_success.Bonus;
		}
		return 0;
	}

	/// <summary>
	/// コンボボーナスをスコアに加算
	/// </summary>
	private void AddComboBonus()
	{
		this.m_score.AddScore(this.m_bonus_score);
		this.m_score.UpdateScoreLabel();
	}

	/// <summary>
	/// 与えたブロックが当たったパターンはあったか
	/// </summary>
	/// <returns>コンボ成功時、成功したコンボデータ</returns>
	private PazzleFeverComboData EntryPattern(int chara_type)
	{
		//チェインしてるいずれかにマッチしているかをチェック
		bool match = false;
		// The inner break only leaves the pattern being scanned. The type needs to appear in at
		// least one active pattern to continue; otherwise the chain resets, and the now-empty
		// chain hides every sprite.
		for (int i = 0; i < this.m_list.Count; i++) {
			PazzleFeverComboData data = this.m_list[i];
			for (int pi = 0; pi < data.Pattern.Length; pi++) {
				int next_chara = data.Pattern[pi];
				if (next_chara == chara_type) {
					match = true;
					break;
				}
			}
		}
		if (!match) {
			//成功しない場合はリセット
			this.ResetChain();
			this.SetupCharaSprite(false);
			return null;
		}

		// A matching type is appended even if it is already in the chain.
		this.AddChain(chara_type);

		// A single entry never completes a pattern here, so the first block only starts the chain.
		if (this.m_chain.Count >= 2) {
			//チェイン数がパターンと合ってるか
			bool partial = false;
			for (int i = 0; i < this.m_list.Count; i++) {
				PazzleFeverComboData data = this.m_list[i];
				int chk = 0;
				for (int pi = 0; pi < data.Pattern.Length; pi++) {
					// With Pattern {3,5,7}: a chain of [3,5] gives chk 2, which equals the chain
					// count, so it is partial. A chain of [3,5,7] gives chk 3, which equals the
					// pattern length, so it succeeds. A chain of [3,5,3] gives chk 2, which is not
					// 3, so that pattern does not count.
					if (this.m_chain.Contains(data.Pattern[pi])) {
						chk++;
					}
				}
				if (chk == this.m_chain.Count) {
					//パターン中のチェイン数と一致してる？
					if (chk == data.Pattern.Length) {
						//成功
						this.SetupCharaSprite(true);
						this.ResetChain();
						ss_DebugLog.I("FeverCombo : " + data.Name, true);
						return data;
					}
					partial = true;
				}
			}
			// If no pattern is consistent with the chain, it restarts from this block alone, so
			// the breaking block can begin a new combo.
			if (!partial) {
				this.ResetChain();
				this.AddChain(chara_type);
			}
		}
		// An entry that does not complete a combo shows the character's name in white at size 40.
		// A success shows the combo name in yellow at size 48.
		this.PlayNameTelop(CharacterPiece.Instance.GetPieceCharaName(chara_type), Color.white, 40);
		this.SetupCharaSprite(false);
		return null;
	}

	private void ResetChain()
	{
		this.m_chain.Clear();
		for (int i = 0; i < this.RootStepArray.Length; i++) {
			this.RootStepArray[i].SetActive(false);
		}
	}

	/// <summary>
	/// チェインにキャラを登録
	/// </summary>
	private void AddChain(int chara_type)
	{
		this.m_chain.Add(chara_type);
		int index = this.m_chain.Count - 1;
		// The chain keeps growing past the number of step markers, but no further marker is shown.
		if (index < this.RootStepArray.Length) {
			this.RootStepArray[index].SetActive(true);
		}
	}

	/// <summary>
	/// スプライトの設定。成功か失敗かで顔表情が変わる
	/// </summary>
	private void SetupCharaSprite(bool success)
	{
		// A success shows the SHOCK face and anything else the WINK face, which is the reverse of
		// the parameter name.
		PazzleBlock.CharaFaceType type = success ? PazzleBlock.CharaFaceType.SHOCK : PazzleBlock.CharaFaceType.WINK;
		int num = 0;
		for (int i = 0; i < this.SpriteCharaArray.Length; i++) {
			UISprite sp = this.SpriteCharaArray[i];
			// Sprites are shown for the first m_chain.Count slots and the rest are hidden. A chain
			// longer than SpriteCharaArray shows only as many as the array holds.
			if (i < this.m_chain.Count) {
				CharacterPiece.Instance.SetupSprite(sp, this.m_chain[i], (int)type);
				sp.gameObject.SetActive(true);
				Animator anim = sp.GetComponent<Animator>();
				if (success) {
					anim.enabled = true;
					anim.Play(anim.runtimeAnimatorController.name, 0, 0f);
				} else {
					anim.enabled = false;
					//Notアニメの影響
					sp.GetComponent<AnimatedAlpha>().alpha = 1f;
					sp.transform.localScale = Vector3.one;
					sp.transform.localPosition = Vector3.zero;
					sp.transform.localEulerAngles = Vector3.zero;
				}
				num++;
			} else {
				sp.gameObject.SetActive(false);
			}
		}
		if (num > 0) {
			Vector3 pos = this.RootSpriteChara.transform.localPosition;
			// Each sprite added shifts the root left by CharaDistance.
			pos.x = -this.CharaDistance * (num -1);
			this.RootSpriteChara.transform.localPosition = pos;
			this.RootSpriteChara.SetActive(true);
		} else {
			this.RootSpriteChara.SetActive(false);
		}
	}

	/// <summary>
	/// 画面中央にキャラ名を通知
	/// </summary>
	private void PlayNameTelop(string name, Color col, int font_size)
	{
		// The animator is taken before the index advances, so consecutive calls use different
		// telop objects when the array has more than one.
		Animator anim = this.AnimTelopArray[this.m_telop_num];
		this.m_telop_num = ss_u.Repeat(this.m_telop_num + 1, 0, this.AnimTelopArray.Length -1);
		anim.gameObject.SetActive(true);
		UILabel[] labels = anim.GetComponentsInChildren<UILabel>();
		foreach (UILabel lb in labels) {
			lb.text = name;
			lb.color = col;
			lb.fontSize = font_size;
			Vector3 lpos = lb.transform.localPosition;
			lpos.x = (ss_u.Rand(0, 20) - 10) * 10;
			lb.transform.localPosition = lpos;
		}
		// Restarting the Play state at time 0 lets a reused telop play again from the beginning.
		anim.Play("Play", 0, 0f);
	}
}
