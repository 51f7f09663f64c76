/*
 * Drives the puzzle result screen as a frame-by-frame state machine. StartResult sends the score
 * to the server, or uses local values offline, and SetupResult fills the screen. LateUpdate then
 * steps Phase through score, bonus, clear, judge, coin/exp counters, present boxes and dialogs.
 * Coroutines run the timed steps while the state machine idles in the matching wait, PRESENT or
 * DIALOG phase, and a second state in m_phase_dialog chains the rank-up, gift and clear-bonus
 * dialogs through the PushOk* handlers. m_web_request is set while a request is out and gates
 * STEP_SEND. SetScore, SetBonus, SetParam and SetPresent are read by StartResult, so they take
 * effect only if called before it.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class SceneGameResult : MonoBehaviour
{
	/// <summary>
	/// Main result steps in the order UpdatePhase moves through them; NONE has no case, so nothing
	/// runs until SetupResult sets SCORE.
	/// </summary>
	enum Phase
	{
		NONE,

		SCORE,
		BONUS_WAIT,
		BONUS,
		CLEAR,
		JUDGE_WAIT,
		JUDGE,
		COIN_EXP,
		PRESENT,

		DIALOG,

		STEP_SEND,

		END,
	}

	/// <summary>
	/// Which dialog is showing; WaitDialog keeps the result in DIALOG until this becomes END.
	/// </summary>
	enum PhaseDialog
	{
		RANK_UP,
		GIFT,
		CLEAR,
		END,
	}

	/// <summary>
	/// Divisor that gives the second SetValue argument of every counter; see SetupResult for a
	/// worked value.
	/// </summary>
	public int CountFrame = 60;
	public float WaitCountSec = 0.5f;
	public float WaitJudgeSec = 0.5f;
	public int PresentWidth = 110;
	public float WaitPresentOpenSec = 1f;

	public GameObject Root;
	public ss_ManageValueCounter CountScore;
	public ss_ManageValueCounter CountBonus;
	public ss_ManageValueCounter CountTotal;
	public ss_ManageValueCounter CountCoin;
	public ss_ManageValueCounter CountExp;
	public UILabel LabelTitle;
	public UILabel LabelClear;
	public UISprite SpriteClear;
	public UISprite SpriteJudge;
	public GameObject RootClear;
	public GameObject RootOk;
	public GameObject RootPresent;
	public GameObject[] PresentArray;

	public UIPanel PanelDialog;
	public GameObject RootFirstGift;
	public UILabel LabelGift;
	public UILabel LabelGiftNum;
	public UITexture TexGift;
	public GameObject RootRankUp;
	public UILabel LabelRankFrom;
	public UILabel LabelRankTo;
	public UILabel LabelStaminaFrom;
	public UILabel LabelStaminaTo;
	public GameObject RootClearBonus;
	public UILabel LabelClearBonus;
	public UITexture TexClearBonus;

	/// <summary>
	/// Overwritten by SetupDialog before WaitDialog first reads it.
	/// </summary>
	PhaseDialog m_phase_dialog = PhaseDialog.GIFT;
	Phase m_phase;
	int m_score;
	int m_bonus;
	int m_coin;
	int m_exp;
	int m_clear_score;
	int m_fever_count;
	int m_making_count;
	int m_user_step;
	int m_rank_from;
	int m_rank_to;

	/// <summary>
	/// Gallery carrying a NEW part flag from the last result response; when set, rewards of
	/// itemType 4 are left out of the present boxes and the clear-bonus dialog can show.
	/// </summary>
	net.GalleryInfo m_get_gallery;
	/// <summary>
	/// Item ids, one present box per entry.
	/// </summary>
	List<string> m_present_get;
	/// <summary>
	/// Reward indexes matched to boxes by position: below friendRewards.Count picks a friend
	/// reward, equal to it the drama reward.
	/// </summary>
	List<int> m_present_get_num;
	/// <summary>
	/// Rewards collected locally in RequestPazzleResult; used as the present list when the server
	/// reports failure.
	/// </summary>
	List<net.RewardInfo> m_get_reward = new List<net.RewardInfo>();
	List<Animator> m_anim_present = new List<Animator>();
	Animator m_anim;
	bool m_success;
	bool m_perfect;
	/// <summary>
	/// Set by SetBonus even when the bonus is 0; it is the tutorial check for step 2.
	/// </summary>
	bool m_bonus_in;
	bool m_tuto_failed;
	ss_SystemSound m_sound;
	ss_SystemPad m_pad;
	ss_SceneManager m_scene_mana;
	SceneGame m_game;
	/// <summary>
	/// Updates left before StartResult is called automatically; 0 means it is never called this
	/// way.
	/// </summary>
	int m_debug_start;
	/// <summary>
	/// True from sending a request until its successful response; an error leaves it true, so
	/// STEP_SEND keeps waiting through retries.
	/// </summary>
	bool m_web_request;

	void Awake()
	{
		m_sound = ss_uo.GetSound();
		m_pad = ss_uo.GetPad();
		m_scene_mana = GameObject.FindObjectOfType<ss_SceneManager>();
		m_game = GameObject.FindObjectOfType<SceneGame>();
	}

	void Start()
	{
		Init();

		// Without a SceneGame in the scene, sample values are filled in and Update starts the
		// result on its second call.
		if (m_game == null)
		{
			SetScore(10000);
			SetBonus(5000);
			SetCoin(1000);
			SetPresent(new string[] { "it_0", "it_1", "it_2", "it_3", "it_0", }, new int[] { 0, 1, 2, 3, 0 });

			m_debug_start = 2;
		}
	}

	void Update()
	{
		if (m_debug_start > 0)
		{
			--m_debug_start;
			if (m_debug_start == 0)
			{
				StartResult();
			}
		}
	}

	void FixedUpdate()
	{
	}

	void LateUpdate()
	{
		UpdatePhase();
	}

	public void SetScore(int val)
	{
		m_score = val;
	}

	public void SetCoin(int val)
	{
		m_coin = val;
	}

	public void SetParam(int fever, int making)
	{
		m_fever_count = fever;
		m_making_count = making;
	}

	/// <summary>
	/// is_perfect is sent to the server as the collection reward flag.
	/// </summary>
	public void SetBonus(int val, bool is_perfect = false)
	{
		m_bonus = val;
		m_perfect = is_perfect;
		m_bonus_in = true;
	}

	public void SetPresent(string[] array, int[] array_num)
	{
		m_present_get = new List<string>(array);
		m_present_get_num = new List<int>(array_num);
	}

	public void StartResult()
	{
		RequestPazzleResult();
	}

	/// <summary>
	/// Shows the result panel and starts the SCORE phase; rewards, when given, replace the item ids
	/// from SetPresent, skipping empty ids.
	/// </summary>
	void SetupResult(bool success, int score, int coin, int exp, List<net.RewardInfo> rewards)
	{
		Root.SetActive(true);

		m_score = score;

		if (rewards != null)
		{
			m_present_get.Clear();

			for (int i = 0; i < rewards.Count; ++i)
			{
				net.RewardInfo ri = rewards[i];
				if (!string.IsNullOrEmpty(ri.itemId))
				{
					// ギャラリーは処理が全然違うので無視
					if ((ri.itemType == 4) && (m_get_gallery != null))
					{
						continue;
					}
					m_present_get.Add(ri.itemId);
				}
			}
		}

		// Online, the threshold and success come from stage data and the server. Offline, success
		// compares score plus bonus with 15000 when DebugDifficult is above 1 and with 10000
		// otherwise, so 10000 + 5000 passes either.
		if (SceneGame.IsServerConnect())
		{
			m_clear_score = PazzleData.ClearScore;
			m_success = success;
		}
		else
		{
			m_clear_score = (PazzleData.DebugDifficult > 1) ? 15000 : 10000;
			m_success = (m_score + m_bonus) >= m_clear_score;
		}

		LabelTitle.text = PazzleData.StageTitle;
		LabelClear.text = PazzleData.StageClear;

		m_coin = coin;
		// Exp is granted only on success; coin is shown either way.
		m_exp = m_success ? exp : 0;

		// Both counters start toward the base score with score / CountFrame as the step, e.g.
		// 10000 / 60 = 166 by integer division; StartBonus later carries the total further.
		CountScore.SetValue(m_score, m_score / CountFrame);
		CountTotal.SetValue(m_score, m_score / CountFrame);

		m_phase = Phase.SCORE;

		m_sound.PlaySe("RES_START");
		m_sound.PlayVoice("VO_RES_START");

		// Boxes are built now, but their Animators are played only in OpenPresent.
		CreatePresent();
	}

	void Init()
	{
		CountScore.Setup(0);
		CountBonus.Setup(0);
		SpriteClear.gameObject.SetActive(false);
		SpriteJudge.gameObject.SetActive(false);
		RootClear.SetActive(false);
		for (int i = 0; i < PresentArray.Length; ++i)
		{
			PresentArray[i].SetActive(false);
		}

		// Tutorial N maps to step N - 1, so tutorial 1 is step 0. Outside tutorials the step is 3,
		// which passes JudgeTutorialResult and is skipped by RequestTutorialStep.
		m_user_step = (PazzleData.TutorialNum > 0) ? (PazzleData.TutorialNum - 1) : 3;

		// Stays hidden until SetupResult.
		Root.SetActive(false);
	}

	/// <summary>
	/// Each phase polls one condition and then advances. The wait, PRESENT and DIALOG cases do
	/// nothing because the coroutine started on the previous transition sets the next phase. Moving
	/// into them first also keeps that coroutine from being started again on the next frame.
	/// </summary>
	void UpdatePhase()
	{
		switch (m_phase)
		{
			case Phase.SCORE:
				{
					if (!CountScore.IsBusy())
					{
						m_phase = Phase.BONUS_WAIT;
						StartCoroutine(StartBonus());
					}
				}
				break;

			case Phase.BONUS_WAIT:
				break;

			case Phase.BONUS:
				{
					if (!CountBonus.IsBusy() && !CountTotal.IsBusy())
					{
						LabelClear.gameObject.SetActive(true);
						RootClear.SetActive(true);
						m_anim = RootClear.GetComponent<Animator>();
						m_phase = Phase.CLEAR;
					}
				}
				break;

			case Phase.CLEAR:
				{
					// normalizedTime reaching 1 means the current state has played through once; a
					// missing Animator skips the wait.
					if ((m_anim == null) || (m_anim.GetCurrentAnimatorStateInfo(0).normalizedTime >= 1))
					{
						m_phase = Phase.JUDGE_WAIT;
						StartCoroutine(StartJudge());
					}
				}
				break;

			case Phase.JUDGE_WAIT:
				break;

			case Phase.JUDGE:
				{
					if ((m_anim == null) || (m_anim.GetCurrentAnimatorStateInfo(0).normalizedTime >= 1))
					{
						CountCoin.SetValue(m_coin, m_coin / CountFrame);
						CountExp.SetValue(m_exp, m_exp / CountFrame);

						m_phase = Phase.COIN_EXP;
					}
				}
				break;

			case Phase.COIN_EXP:
				{
					if (!CountCoin.IsBusy() && !CountExp.IsBusy())
					{
						// On failure there are no boxes, and SetupDialog sets END, so the result
						// goes straight on to the step request.
						if (m_success)
						{
							m_phase = Phase.PRESENT;
							StartCoroutine(OpenPresent());
						}
						else
						{
							SetupDialog();
						}
					}
				}
				break;

			case Phase.PRESENT:
				break;

			case Phase.DIALOG:
				break;

			// Also passes at once when no tutorial request was sent, since the result response
			// already cleared the flag.
			case Phase.STEP_SEND:
				{
					if (!m_web_request)
					{
						m_phase = Phase.END;
					}
				}
				break;

			case Phase.END:
				{
					// The Decide button does the same as the OK button.
					if (m_pad.CheckTrigger(ss_PadButtonEx.Decide))
					{
						PushOk();
					}
				}
				break;
		}
	}

	/// <summary>
	/// Counts the bonus into CountBonus and CountTotal at the same speed. When SpattackRate is
	/// above 1, it then waits for the total to finish and counts it on to the multiplied value.
	/// </summary>
	IEnumerator StartBonus()
	{
		if (m_bonus > 0)
		{
			yield return new WaitForSeconds(WaitCountSec);

			int speed = m_bonus / CountFrame;
			CountBonus.SetValue(m_bonus, speed);
			CountTotal.SetValue(m_score + m_bonus, speed);
		}

		if (PazzleData.SpattackRate > 1)
		{
			// 今のカウントアップが終わったら始める
			while (CountTotal.IsBusy())
			{
				yield return null;
			}
			yield return new WaitForSeconds(0.5f);

			int total = m_score + m_bonus;
			// E.g. total 15000 at rate 1.5 gives aim 22500 and step (22500 - 15000) / 60 = 125.
			int aim = (int)(total * PazzleData.SpattackRate);

			CountTotal.SetValue(aim, (aim - total) / CountFrame);
			CountTotal.GetComponent<UILabel>().color = Color.yellow;
		}

		// Set even when both blocks are skipped, so a zero bonus goes straight to the BONUS check.
		m_phase = Phase.BONUS;
	}

	IEnumerator StartJudge()
	{
		yield return new WaitForSeconds(WaitJudgeSec);

		SpriteJudge.gameObject.SetActive(true);
		SpriteJudge.spriteName = m_success ? "RST_success" : "RST_failed";
		// JUDGE now waits on this stamp Animator instead of the clear one.
		m_anim = SpriteJudge.GetComponent<Animator>();

		m_sound.PlaySe(m_success ? "RES_SUCCESS" : "RES_FAIL");
		m_sound.PlaySe("RES_STAMP");

		m_sound.PlayVoice(m_success ? "VO_RES_SUCCESS" : "VO_RES_FAIL");

		m_phase = Phase.JUDGE;
	}

	/// <summary>
	/// Plays each box Animator in turn, waiting WaitPresentOpenSec before each open sound, then
	/// waits twice that before the dialogs. With no boxes it goes to the dialogs at once.
	/// </summary>
	IEnumerator OpenPresent()
	{
		if (m_anim_present.Count > 0)
		{
			WaitForSeconds wait_sec = new WaitForSeconds(WaitPresentOpenSec);

			for (int i = 0; i < m_anim_present.Count; ++i)
			{
				Animator anim = m_anim_present[i];

				anim.enabled = true;
				anim.Play(0);
				yield return wait_sec;

				m_sound.PlaySe("RES_BOX_OPEN");
			}

			yield return new WaitForSeconds(WaitPresentOpenSec * 2f);
		}

		SetupDialog();
	}

	/// <summary>
	/// Builds one copy per entry in m_present_get from the PresentArray prefab chosen for it, laid
	/// out left to right.
	/// </summary>
	void CreatePresent()
	{
		RootPresent.SetActive(true);

		for (int i = 0; i < m_present_get.Count; ++i)
		{
			int idx = 0;
			int type = 0;
			string item_id = string.Empty;
			net.RewardInfo ri = null;

			// Entries beyond m_present_get_num use GetRewardInfo's default, which is the perfect
			// reward.
			if (i < m_present_get_num.Count)
			{
				ri = GetRewardInfo(m_present_get_num[i]);
				idx = m_present_get_num[i];
			}
			else
			{
				ri = GetRewardInfo();
			}
			if (ri != null)
			{
				// Rarity picks the prefab: rarity 1 or less gives PresentArray[0] and rarity 3
				// gives [2]. Without a reward, prefabs cycle by position and ids alternate between
				// two items.
				idx = Mathf.Max(ri.rarity - 1, 0);
				type = ri.itemType;
				item_id = ri.itemId;
			}
			else
			{
				idx = i % PresentArray.Length;
				type = ss_u.Repeat(i + 2, 2, 4);
				item_id = ((i & 1) == 0) ? "itm_agepo" : "itm_freejewel";
			}

			GameObject go = Instantiate(PresentArray[idx]);
			go.SetActive(true);
			go.transform.SetParent(RootPresent.transform, false);
			Vector3 pos = PresentArray[idx].transform.localPosition;
			// E.g. the third box (i = 2) sits 2 * 110 = 220 to the right of its prefab.
			pos.x += PresentWidth * i;
			go.transform.localPosition = pos;

			GameObject item = ss_uo.FindChildContains(go, "_item", true);
			GameObject chara = ss_uo.FindChildContains(go, "_chara", true);
			WebMasterData web_data = WebMasterData.Instance;

			// Type 3 shows a character icon from masterCard and type 4 a gallery icon from
			// masterGalleryParts; both fall back to a fixed icon when master data has not arrived
			// or has no match. Other types show an item icon by id.
			switch (type)
			{
				case 3:
					{
						item.SetActive(false);
						chara.SetActive(true);
						net.MasterCard mcard = null;
						if (web_data.IsRecv)
						{
							mcard = web_data.Master.masterCard.Find(dt => { return dt.id == item_id; });
						}
						if (mcard != null)
						{
							chara.GetComponent<UITexture>().mainTexture = CommonResourceLoad.LoadTextureIcon(mcard.iconimage_path);
						}
						else
						{
							chara.GetComponent<UITexture>().mainTexture = CommonResourceLoad.LoadTextureIcon("icn_10_0001_0001");
						}
					}
					break;

				case 4:
					{
						item.SetActive(true);
						chara.SetActive(false);
						net.MasterGalleryParts mgall = null;
						if (web_data.IsRecv)
						{
							mgall = web_data.Master.masterGalleryParts.Find(dt => { return dt.id == item_id; });
						}
						if (mgall != null)
						{
							item.GetComponent<UITexture>().mainTexture = CommonResourceLoad.LoadTextureGalleryIcon(mgall.image_path);
						}
						else
						{
							item.GetComponent<UITexture>().mainTexture = CommonResourceLoad.LoadTextureGalleryIcon("GalleryIcon_01_001");
						}
					}
					break;
				default:
					{
						item.SetActive(true);
						chara.SetActive(false);
						item.GetComponent<UITexture>().mainTexture = CommonResourceLoad.LoadTextureItemIcon(item_id);
					}
					break;
			}

			Animator anim = go.GetComponentInChildren<Animator>();
			// Collected for OpenPresent, which enables and plays each in order.
			m_anim_present.Add(anim);
		}
	}

	/// <summary>
	/// Picks the scene to leave to. force_gall goes to the OpenPanel root, and a current scene of
	/// StorySelect reloads that root. Tutorials, or a previous scene name containing Entrance, pass
	/// 2 to LoadSceneBack, and other cases make a plain LoadSceneBack call. Does nothing without a
	/// scene manager.
	/// </summary>
	public static void LoadSceneBack(bool is_tuto = false, bool force_gall = false)
	{
		ss_SceneManager mana = GameObject.FindObjectOfType<ss_SceneManager>();
		if (mana != null)
		{
			if (force_gall)
			{
				mana.LoadSceneRoot("OpenPanel");
			}
			else
			{
				string scene = mana.GetScene();
				if ((scene != null) && (scene.CompareTo("StorySelect") == 0))
				{
					mana.LoadSceneRoot(scene);
				}
				else if (is_tuto || mana.GetPrevScene().Contains("Entrance"))
				{
					mana.LoadSceneBack(2);
				}
				else
				{
					mana.LoadSceneBack();
				}
			}

			// ReleaseObjects runs when the scene ends and UnloadResources after the next scene
			// loads.
			mana.SetSceneEndCallback(ReleaseObjects);
			mana.SetAfterLoadCallback(UnloadResources);
		}
	}

	static void ReleaseObjects()
	{
		SceneGame game = GameObject.FindObjectOfType<SceneGame>();
		if (game != null)
		{
			game.Release();
		}

		// Reloads sounds for the current team number.
		ss_uo.GetSound().GetComponent<ss_SoundLoader>().Load(CharacterData.Instance.TeamNum, null);
	}

	static void UnloadResources()
	{
		Resources.UnloadUnusedAssets();
		GC.Collect();
	}

	/// <summary>
	/// On success, shows the first dialog that applies in the order rank-up, gift, clear bonus;
	/// each SetupDialog* both shows its panel and reports whether it applied. Failure shows none.
	/// </summary>
	void SetupDialog()
	{
		if (m_success)
		{
			if (SetupDialogRankUp())
			{
				m_phase_dialog = PhaseDialog.RANK_UP;
			}
			else if (SetupDialogGift())
			{
				m_phase_dialog = PhaseDialog.GIFT;
			}
			else if (SetupDialogClearBonus())
			{
				m_phase_dialog = PhaseDialog.CLEAR;
			}
			else
			{
				m_phase_dialog = PhaseDialog.END;
			}
		}
		else
		{
			m_phase_dialog = PhaseDialog.END;
		}
		m_phase = Phase.DIALOG;

		StartCoroutine(WaitDialog());
	}

	/// <summary>
	/// Online, the gift shows unless StoryState is 3, and only if GiftItem exists in masterItem;
	/// offline it always shows with fixed values.
	/// </summary>
	bool SetupDialogGift()
	{
		if (SceneGame.IsServerConnect())
		{
			if (PazzleData.StoryState != 3)
			{
				net.MasterItem mi = WebMasterData.Instance.Master.masterItem.Find(dt => { return dt.id == PazzleData.GiftItem; });

				if (mi != null)
				{
					PanelDialog.gameObject.SetActive(true);
					RootRankUp.SetActive(false);
					RootClearBonus.SetActive(false);
					RootFirstGift.SetActive(true);
					TexGift.mainTexture = CommonResourceLoad.LoadTextureItemIcon(PazzleData.GiftItem);
					LabelGift.text = mi.name + "　×";
					LabelGiftNum.text = PazzleData.GiftCount.ToString();

					m_sound.PlaySe("RES_GIFT_GET");
					return true;
				}
			}
		}
		else
		{
			PanelDialog.gameObject.SetActive(true);
			RootRankUp.SetActive(false);
			RootClearBonus.SetActive(false);
			RootFirstGift.SetActive(true);
			LabelGift.text = "ダイヤ　×";
			LabelGiftNum.text = "5";

			m_sound.PlaySe("RES_GIFT_GET");
			return true;
		}
		return false;
	}

	bool SetupDialogRankUp()
	{
		if (SceneGame.IsServerConnect())
		{
			// m_rank_from and m_rank_to are read before and after the response updates the user
			// resource, so a higher m_rank_to means the rank rose in this result.
			if (m_rank_to > m_rank_from)
			{
				PanelDialog.gameObject.SetActive(true);
				RootFirstGift.SetActive(false);
				RootClearBonus.SetActive(false);
				RootRankUp.SetActive(true);
				LabelRankFrom.text = m_rank_from.ToString();
				LabelRankTo.text = m_rank_to.ToString();
				net.MasterUserRank mr = WebMasterData.Instance.Master.masterUserRank.Find(dt => { return dt.rank == m_rank_from; });
				LabelStaminaFrom.text = mr.stamina.ToString();
				mr = WebMasterData.Instance.Master.masterUserRank.Find(dt => { return dt.rank == m_rank_to; });
				LabelStaminaTo.text = mr.stamina.ToString();

				m_sound.PlaySe("RES_GIFT_GET");
				return true;
			}
		}
		else
		{
			PanelDialog.gameObject.SetActive(true);
			RootFirstGift.SetActive(false);
			RootClearBonus.SetActive(false);
			RootRankUp.SetActive(true);
			LabelRankFrom.text = "9";
			LabelRankTo.text = "10";
			LabelStaminaFrom.text = "90";
			LabelStaminaTo.text = "100";

			m_sound.PlaySe("RES_GIFT_GET");
			return true;
		}
		return false;
	}

	bool SetupDialogClearBonus()
	{
		if (SceneGame.IsServerConnect())
		{
			if (m_get_gallery != null)
			{
				PanelDialog.gameObject.SetActive(true);
				RootFirstGift.SetActive(false);
				RootRankUp.SetActive(false);
				RootClearBonus.SetActive(true);
				// The icon is the first part whose gallery_id matches; without a match the texture
				// is left as it was.
				net.MasterGalleryParts mgall = WebMasterData.Instance.Master.masterGalleryParts.Find(dt => { return dt.gallery_id == m_get_gallery.galleryId; });
				if (mgall != null)
				{
					TexClearBonus.mainTexture = CommonResourceLoad.LoadTextureGalleryIcon(mgall.image_path);
				}
				LabelClearBonus.text = WebMasterData.Instance.GetMessage(80);

				m_sound.PlaySe("RES_GIFT_GET");
				return true;
			}
		}
		else
		{
			PanelDialog.gameObject.SetActive(true);
			RootFirstGift.SetActive(false);
			RootRankUp.SetActive(false);
			RootClearBonus.SetActive(true);
			TexClearBonus.mainTexture = CommonResourceLoad.LoadTextureGalleryIcon("GalleryIcon_01_002");
			LabelClearBonus.text = "新しいギャラリーパーツを獲得したよ！";

			m_sound.PlaySe("RES_GIFT_GET");
			return true;
		}
		return false;
	}

	/// <summary>
	/// Polls every frame until a handler sets END, then hides the dialog and sends the tutorial
	/// step.
	/// </summary>
	IEnumerator WaitDialog()
	{
		while (m_phase_dialog != PhaseDialog.END)
		{
			yield return null;
		}
		PanelDialog.gameObject.SetActive(false);

		RequestTutorialStep();
		m_phase = Phase.STEP_SEND;
	}

	/// <summary>
	/// Step 0 needs a fever, step 1 a making and step 2 bonus time; any other step passes.
	/// </summary>
	bool JudgeTutorialResult(int step)
	{
		switch (step)
		{
			case 0: return m_fever_count > 0;
			case 1: return m_making_count > 0;
			case 2: return m_bonus_in;
		}
		return true;
	}

	/// <summary>
	/// Online, sends the final score and reward choices and continues in ResponsePazzleResult;
	/// offline, calls SetupResult directly with coin / 2 as exp.
	/// </summary>
	void RequestPazzleResult()
	{
		if (SceneGame.IsServerConnect())
		{
			m_web_request = true;

			ss_DebugLog.I("Web request : StoryPuzzleResult  GameId=" + SceneGame.GameId, true);
			// E.g. 10000 + 5000 = 15000, made 0 if the tutorial check fails, then 22500 at rate
			// 1.5.
			int d_score = m_score + m_bonus;

			// チュートリアルの成績チェック
			bool check = JudgeTutorialResult(m_user_step);
			if (!check)
			{
				d_score = 0;
				m_tuto_failed = true;
			}

			// SP補正
			if (PazzleData.SpattackRate > 1)
			{
				d_score = (int)(d_score * PazzleData.SpattackRate);
			}

			// フレンドのもらえるアイテム（専用）
			List<net.RewardInfo> friend_items = new List<net.RewardInfo>();
			// ドラマ報酬を得ているか
			int drama = 0;

			net.ResponseStoryPuzzleStart sparam = PazzleEntrance.ServerParam;
			if (sparam != null)
			{
				if (sparam.friendRewards != null)
				{
					// With 3 friend rewards, index 1 adds friendRewards[1] to friend_items, and
					// index 3 sets drama to 1 and adds doramaReward; larger indexes add nothing.
					for (int i = 0; i < m_present_get_num.Count; ++i)
					{
						int num = m_present_get_num[i];

						if (num < sparam.friendRewards.Count)
						{
							//　報酬数より小さければ、フレンド報酬かつプレゼントBOX
							friend_items.Add(sparam.friendRewards[num]);
							m_get_reward.Add(sparam.friendRewards[num]);
						}
						else if (num == sparam.friendRewards.Count)
						{
							// 報酬数と同じならドラマ報酬かクリアドラマ報酬
							drama = 1;
							m_get_reward.Add(sparam.doramaReward);
						}
					}
				}
			}

			//クリア済みでリプレイしたのか、新規でクリアしたのかを判別するフラグ
			//1=初回クリア報酬なし　2=初回クリア報酬あり
			int first = 1;

			net.WebAPI.StoryPuzzleResult
			(
				ResponsePazzleResult, // 結果通知
				SceneGame.GameId, // ゲームID
				d_score, // スコア
				m_coin, // エール
				first, // 初回クリアフラグ
				m_perfect ? 1 : 0, // 回収報酬あり
				drama, // 100%連鎖報酬のset
				friend_items //　フレンドからもらえるアイテム
			);
		}
		else
		{
			SetupResult(m_success, m_score, m_coin, m_coin / 2, null);
		}
	}

	/// <summary>
	/// Both ways of closing the error dialog call this, so the request is sent again.
	/// </summary>
	void RetryResult()
	{
		drop.Web.SetRetryMode(true);
		RequestPazzleResult();
	}

	void ResponsePazzleResult(net.ResponseStoryPuzzleResult response, int error)
	{
		ss_DebugLog.I("Web response : ResponsePazzleResult", true);

		// On error the flag stays set and the result panel stays hidden.
		if (error != 0)
		{
			WebApiErrorDialogCommand.Instance.SetRetryAction(RetryResult);
			WebApiErrorDialogCommand.Instance.SetCloseAction(RetryResult);
			ss_DebugLog.W("Error=" + error + " Msg=" + response.errMessage + " Status=" + response.statusCode, true);
			return;
		}

		if (response.recommendUsers != null)
		{
			FriendData.SetFriendListFromResponse(response.recommendUsers);
		}

		// Must be set before SetupResult, which reads it to skip gallery rewards.
		if (response.galleries != null)
		{
			m_get_gallery =  response.galleries.Find(dt => { return dt.partsStates.Contains(1); }); // パート開放状況フラグ1=NEW
		}

		// Coin gained is the new total minus the stored one, read before WebSetResourceInfo
		// replaces it, e.g. 1200 - 1000 = 200; a lower new total gives 0.
		int coin = Mathf.Max(response.resource.ageageCoin - UserPrefs.Instance.User.Resource.ageageCoin, 0);
		int exp = PazzleData.ClearExp;
		int score = m_score;
		List<net.RewardInfo> rewards = response.rewards;

		m_rank_from = UserPrefs.Instance.User.Resource.rank;

		bool success = (response.state != 0);
		if (!success)
		{
			// On failure the boxes show the locally collected m_get_reward.
			rewards = m_get_reward;
		}

		// リザルトセットアップ
		SetupResult(success, score, coin, exp, rewards);

		// ユーザー情報の反映
		CharacterData.Instance.AddCardInfo(response.cards);
		UserPrefs.Instance.WebSetResourceInfo(response.resource);
		UserPrefs.Instance.WebModifyStoryInfo(response.stories);
		UserPrefs.Instance.WebModifyGalleryInfo(response.galleries);
		UserPrefs.Instance.WebModifyItemInfo(response.items);
		UserPrefs.Instance.WebSetEventScoreInfo(response.eventScore);
		UserPrefs.Instance.WebPazzleResultPresentCountUp(response.presents);

		m_rank_to = UserPrefs.Instance.User.Resource.rank;

		m_web_request = false;
	}

	/// <summary>
	/// An index from 0 to friendRewards.Count - 1 gives that friend reward, and exactly Count gives
	/// the drama reward. Anything else, including the default -1, gives the perfect reward. Returns
	/// null without server data.
	/// </summary>
	net.RewardInfo GetRewardInfo(int num = -1)
	{
		net.ResponseStoryPuzzleStart sparam = PazzleEntrance.ServerParam;
		if (sparam == null)
		{
			return null;
		}
		int num_friend = (sparam.friendRewards != null) ? sparam.friendRewards.Count : 0;
		if ((num >= 0) && (num < num_friend))
		{
			return sparam.friendRewards[num];
		}
		else  if (num == num_friend)
		{
			return sparam.doramaReward;
		}
		else
		{
			return sparam.perfectReward;
		}
	}

	/// <summary>
	/// Advances the step by one, but only below step 3. Online, it sends only when the tutorial
	/// check passed, setting m_web_request so STEP_SEND waits; offline, it writes the step locally.
	/// </summary>
	void RequestTutorialStep()
	{
		if (m_user_step < 3)
		{
			if (SceneGame.IsServerConnect())
			{
				if (!m_tuto_failed)
				{
					m_web_request = true;
					ss_DebugLog.I("Web request : UserModifyStep  stepId=" + (m_user_step + 1), true);
					net.WebAPI.UserModifyStep
					(
						ResponseTutorialStep,
						m_user_step + 1,
						string.Empty
					);
				}
			}
			else
			{
				UserPrefs.Instance.User.Profile.stepId = m_user_step + 1;
			}
		}
	}

	void RetryTutorialStep()
	{
		drop.Web.SetRetryMode(true);
		RequestTutorialStep();
	}

	void ResponseTutorialStep(net.ResponseUserModifyStep response, int error)
	{
		ss_DebugLog.I("Web response : ResponseTutorialStep", true);

		if (error != 0)
		{
			WebApiErrorDialogCommand.Instance.SetRetryAction(RetryTutorialStep);
			WebApiErrorDialogCommand.Instance.SetCloseAction(RetryTutorialStep);
			ss_DebugLog.W("Error=" + error + " Msg=" + response.errMessage + " Status=" + response.statusCode, true);
			return;
		}

		UserPrefs.Instance.WebSetProfileInfo(response.profile);

		m_web_request = false;
	}

	/// <summary>
	/// Leaves by the tutorial route when TutorialNum is above 0, then resets the stage data;
	/// ignored without a scene manager.
	/// </summary>
	public void PushOk()
	{
		if (m_scene_mana == null)
		{
			return;
		}

		if (PazzleData.TutorialNum > 0)
		{
			LoadSceneBack(true);
		}
		else
		{
			LoadSceneBack();
		}

		PazzleData.ResetMasterStage();
	}

	/// <summary>
	/// Moves on to the clear bonus if it applies, else ends.
	/// </summary>
	public void PushOkGift()
	{
		if (SetupDialogClearBonus())
		{
			m_phase_dialog = PhaseDialog.CLEAR;
		}
		else
		{
			m_phase_dialog = PhaseDialog.END;
		}
		m_sound.PlaySe("SE_OK");
	}

	/// <summary>
	/// Follows the same order as SetupDialog after rank-up: gift, clear bonus, then end.
	/// </summary>
	public void PushOkRankUp()
	{
		if (SetupDialogGift())
		{
			m_phase_dialog = PhaseDialog.GIFT;
		}
		else if (SetupDialogClearBonus())
		{
			m_phase_dialog = PhaseDialog.CLEAR;
		}
		else
		{
			m_phase_dialog = PhaseDialog.END;
		}
		m_sound.PlaySe("SE_OK");
	}

	/// <summary>
	/// Passes the gallery id to OpenPanelMain and leaves for the OpenPanel scene; setting END also
	/// lets WaitDialog finish.
	/// </summary>
	public void PushOkClearBonus()
	{
		if (m_get_gallery != null)
		{
			OpenPanelMain.GalleryID = m_get_gallery.galleryId;
		}
		LoadSceneBack(false, true);
		m_phase_dialog = PhaseDialog.END;
		m_sound.PlaySe("SE_OK");
	}
}
