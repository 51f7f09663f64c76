/*
 * Plays the draw animation and then hands over to the result scene. PlayCloset drives the whole
 * sequence as one coroutine: it repeats the draw request until it succeeds, styles and spins the
 * closets, and flashes. It then opens a closet in a colour chosen from the drawn rarities, waits
 * for a screen tap, shows each card in turn and sets ClosetFinish. Update turns ClosetFinish into
 * GoResult, and ClickSkip can start GoResult earlier. ScreenTouchOk is the handshake between
 * ClickOnTouch and the waiting loops.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Bottom, Door and Wall go to closet meshes whose names contain _bottom, _door and _wall; Front
/// goes to the add_N objects.
/// </summary>
[System.Serializable]
public class GachaMaterialPack
{
	public Material Bottom;
	public Material Door;
	public Material Wall;
	public Material Front;
}

public class SceneGachaChara : MonoBehaviour
{
	public Camera MainCamera;

	public GameObject ObjRevol;
	public GameObject[] ObjRevolCloset;
	public GameObject[] ObjRevolAdd;

	/// <summary>
	/// Used as the bound when styling closets, so ObjRevolCloset and RevolColorArray need at least
	/// this many entries.
	/// </summary>
	public int RevolClosetCount = 5;
	public float RevolSec = 3f;
	/// <summary>
	/// SetupRevol overwrites every entry on each run, so only the length set in the inspector
	/// matters.
	/// </summary>
	public ColorType[] RevolColorArray;

	public ColorType OpenColor;
	public ColorType OpenColorChange;
	public float OpenChangeSec = 1f;
	public float OpenChangeFlashSec = 1f;
	/// <summary>
	/// Indexed by (int)ColorType, so entries must follow the enum order WHITE, RED, GOLD, PRISM.
	/// </summary>
	public GachaMaterialPack[] RevolMatArray;
	/// <summary>
	/// Weights in percent, summed in order and compared with a roll of 0 to 99 in SetupRevol.
	/// </summary>
	public int[] RevolPatternProb;

	public GameObject ObjFlash;
	public GameObject ObjOpenGold;
	public GameObject ObjOpenWhite;
	public GameObject ObjOpenRed;
	public GameObject ObjOpenPrism;

	public GameObject UiRootObj;
	public Transform[] AnchorObj;
	public GameObject SkipObj;
	public GameObject DspCard;
	public GameObject DspCardEffect2D;
	public GameObject ScreeTouchObj;

	public int FadeInFrame = 20;
	/// <summary>
	/// Normalized time of the open animation at which cards start appearing; the time reached there
	/// is reused for every later card.
	/// </summary>
	public float OpenAnimStopTime = 0.71f;
	/// <summary>
	/// Serves both as the scale tween's duration and as each card's display time.
	/// </summary>
	public float DspCardTime = 0.5f;
	public float NextCardWaitTime = 0.2f;
	public float NextHighCardWaitTime = 0.2f;

	private ss_SceneManager m_scene_mana;

	private SceneGachaData Data;
	private bool ClosetFinish;

	private bool Touched;

	private bool IsHighestRarity;
	private int RevolPattern;

	private bool ScreenTouchOk;

	//--引数で渡す値--
	[HideInInspector]
	public static string	GachaId = string.Empty;
	[HideInInspector]
	public static int				GachaCnt = 11;
	[HideInInspector]
	public static int				GachaMode;


	public enum ColorType
	{
		WHITE,
		RED,
		GOLD,
		PRISM,
	}

	// Use this for initialization
	void Awake()
	{
		m_scene_mana = FindObjectOfType<ss_SceneManager>();
		Data = GetComponent<SceneGachaData>();
		SetAnchorObj();
	}

	private void SetAnchorObj()
	{
		UIRoot uiroot = UiRootObj.GetComponent<UIRoot>();
		for (int i = 0; i < AnchorObj.Length; i++)
		{
			Vector3 pos_work = AnchorObj[i].localPosition;
			pos_work.y = Common.CalcAnchorPos(uiroot, pos_work.y);
			AnchorObj[i].localPosition = pos_work;
		}
	}

	void Start()
	{
		Resources.UnloadUnusedAssets();
		StartCoroutine(PlayCloset());
	}

	// Update is called once per frame
	void Update()
	{
		if (Touched)
		{
			return;
		}
		// GoResult sets Touched before its first yield, so this starts it only once.
		if (ClosetFinish)
		{
			StartCoroutine(GoResult());
		}
	}


	private IEnumerator PlayCloset()
	{
		ss_SystemFade fade = ss_uo.GetFade();

		ss_uo.GetSound().StopBgm();
		ObjRevol.SetActive(false);
		SkipObj.SetActive(false);
		DspCard.SetActive(false);
		DspCardEffect2D.SetActive(false);
		ScreeTouchObj.SetActive(false);

		if (m_scene_mana != null)
		{
			ss_uo.FadeIn();
		}
		// RetryCallback marks the request done without success, so retrying or closing the error
		// dialog sends the draw again.
		while (true)
		{
			Data.GachaCardInit(GachaId, GachaCnt);
			while (!Data.WebAPIDone)
			{
				yield return null;
			}
			if (Data.WebAPIOk)
			{
				break;
			}
		}
		ss_uo.GetSound().PlaySe("GACHA_ROT");

		ObjRevol.SetActive(true);
		SkipObj.SetActive(true);
		SetupRevol();
		yield return new WaitForSeconds(RevolSec);

		ObjFlash.SetActive(true);
		Animator anim = ObjFlash.GetComponentInChildren<Animator>();
		if (anim != null)
		{
			while (anim.GetCurrentAnimatorStateInfo(0).normalizedTime < 1f)
			{
				yield return 0;
			}
		}
		ObjRevol.SetActive(false);
		fade.Fade(Color.white, 1);
		while (fade.IsBusy())
		{
			yield return 0;
		}
		fade.FadeIn(FadeInFrame);
		ObjFlash.SetActive(false);

		// Differing colours mean the colour-change pattern: the first colour is shown frozen with
		// its star hidden, a tap triggers a flash, and the second colour then plays from the
		// start.
		if (OpenColor != OpenColorChange)
		{
			anim = SetupOpen(OpenColor, true);
			ScreeTouchObj.SetActive(true);
			ScreenTouchOk = false;
			while (!ScreenTouchOk)
			{
				yield return null;
			}
			yield return new WaitForSeconds(0.15f);
			ScreeTouchObj.SetActive(false);
			ObjFlash.SetActive(true);
			ss_uo.GetSound().PlaySe("SKILL_PLAY");
			yield return new WaitForSeconds(OpenChangeFlashSec);
			fade.Fade(Color.white, 1);
			while (fade.IsBusy())
			{
				yield return 0;
			}
			fade.FadeIn(FadeInFrame);
			ObjFlash.SetActive(false);
			anim = SetupOpen(OpenColorChange, false);
		}
		else
		{
			anim = SetupOpen(OpenColor, false);
			ScreeTouchObj.SetActive(true);
			ScreenTouchOk = false;
			// Until the tap, every animator is held at time 0.2 each frame so the opening does not
			// advance.
			while (!ScreenTouchOk)
			{
				anim.SetTime(0.2f);
				var anims = anim.GetComponentsInChildren<Animator>();
				foreach (Animator a in anims)
				{
					a.SetTime(0.2f);
				}
				yield return null;
			}
			yield return new WaitForSeconds(0.15f);
			ScreeTouchObj.SetActive(false);
		}
		ss_uo.GetSound().PlaySe("GACHA_OPEN");

		double full_light_time = 0.0;
		if (anim)
		{
			while (anim.GetCurrentAnimatorStateInfo(0).normalizedTime < OpenAnimStopTime)
			{
				yield return null;
			}
			// Saved so that later cards can rewind all animators to the moment of full light.
			full_light_time = anim.GetTime();
		}

		DspCardEffect2D.SetActive(true);

		// Cards are shown up to GachaCnt, but never past the end of GachaCard, since master cards
		// may have been skipped.
		for (int i = 0; i < GachaCnt && i < Data.GachaCard.Count; i++)
		{
			// From the second card on, the animators are reset to full light so each card appears
			// against the same moment.
			if (i > 0)
			{
				anim.SetTime(full_light_time);
				var anims = anim.GetComponentsInChildren<Animator>();
				foreach (Animator a in anims)
				{
					a.SetTime(full_light_time);
				}
			}
			StartDspCard(i);

			var timer_all = 0f;
			while (true)
			{
				timer_all += Time.deltaTime;
				if (timer_all > DspCardTime)
				{
					break;
				}
				yield return null;
			}

			// PR and PPR cards wait NextHighCardWaitTime before the next card; every other rarity
			// waits NextCardWaitTime.
			switch (Data.GachaCard[i].Rarity)
			{
			case RarityT.PR:
			case RarityT.PPR:
				timer_all = NextHighCardWaitTime;
				break;
			default:
				timer_all = NextCardWaitTime;
				break;
			}
			while (true)
			{
				timer_all -= Time.deltaTime;
				if (timer_all < 0f)
				{
					break;
				}
				yield return null;
			}
		}

		ClosetFinish = true;
	}

	/// <summary>
	/// Pattern 0 is the plain spin, 1 changes the open colour after a tap, and 2 shows the top
	/// colour on the first closet and the open. A pattern other than 0 is rolled only when
	/// ChkHighestRarity finds a top card. With RevolPatternProb {70, 20, 10}, a roll of 50 gives 0,
	/// 80 gives 1 (70 + 20 = 90) and 95 gives 2. If no running sum reaches the roll, the pattern
	/// stays 0.
	/// </summary>
	private void SetupRevol()
	{
		RevolPattern = 0;
		IsHighestRarity = ChkHighestRarity();
		if (IsHighestRarity)
		{
			int rnd = Random.Range(0, 100);
            int prob = 0;
			for (int i = 0; i < RevolPatternProb.Length; i++)
			{
				prob += RevolPatternProb[i];
				if (rnd <= prob)
				{
					RevolPattern = i;
					break;
				}
			}
		}
		print("RevolPattern=" + RevolPattern);

		// Paid draws use gold, with prism as the top colour; every other mode uses white, with
		// red.
		if (GachaMode == (int)GachaMenuMain.ModeT.PayGacha)
		{
			for (int i = 0; i < RevolColorArray.Length; i++)
			{
				RevolColorArray[i] = ColorType.GOLD;
			}

			switch (RevolPattern)
			{
			case 0:
				OpenColor = ColorType.GOLD;
				OpenColorChange = ColorType.GOLD;
				break;
			case 1:
				OpenColor = ColorType.GOLD;
				OpenColorChange = ColorType.PRISM;
				break;
			case 2:
				RevolColorArray[0] = ColorType.PRISM;
				OpenColor = ColorType.PRISM;
				OpenColorChange = ColorType.PRISM;
				break;
			}
		}
		else
		{
			for (int i = 0; i < RevolColorArray.Length; i++)
			{
				RevolColorArray[i] = ColorType.WHITE;
			}

			switch (RevolPattern)
			{
			case 0:
				OpenColor = ColorType.WHITE;
				OpenColorChange = ColorType.WHITE;
				break;
			case 1:
				OpenColor = ColorType.WHITE;
				OpenColorChange = ColorType.RED;
				break;
			case 2:
				RevolColorArray[0] = ColorType.RED;
				OpenColor = ColorType.RED;
				OpenColorChange = ColorType.RED;
				break;
			}
		}

		for (int i = 0; i < RevolClosetCount; i++)
		{
			GameObject closet = ObjRevolCloset[i];
			ColorType col = RevolColorArray[i];
			// Only the first closet may be prism; any other falls back to gold materials.
			if (col == ColorType.PRISM && i != 0)
			{
				col = ColorType.GOLD;
			}
			GachaMaterialPack mat_pack = RevolMatArray[(int)col];

			// A prism closet is not re-textured: it is hidden and the last entry of ObjRevolCloset
			// is shown in its place.
			if (col == ColorType.PRISM)
			{
				closet.SetActive(false);
				ObjRevolCloset[ObjRevolCloset.Length - 1].SetActive(true);
			}
			else
			{
				SetMeshMaterial(ss_uo.FindChildContains(closet, "_bottom"), mat_pack.Bottom);
				SetMeshMaterial(ss_uo.FindChildContains(closet, "_door"), mat_pack.Door);
				SetMeshMaterial(ss_uo.FindChildContains(closet, "_wall"), mat_pack.Wall);
			}

			foreach (GameObject add_obj in ObjRevolAdd)
			{
				// Closet i maps to the child named add_{i+1}, so closet 0 styles add_1 in each add
				// object.
				SetMeshMaterial(ss_uo.FindChildContains(add_obj, "add_" + (i + 1)), mat_pack.Front);
			}
		}
	}

	private void SetMeshMaterial(GameObject mesh, Material mat)
	{
		if (mesh)
		{
			MeshRenderer meshRender = mesh.GetComponent<MeshRenderer>();
			if (meshRender)
			{
				meshRender.material = mat;
			}
		}
	}

	/// <summary>
	/// Activates exactly one of the four open objects, with GOLD as the fallback. With anim_stop,
	/// its animators are stopped and the _star child is hidden; otherwise every animator restarts
	/// at time 0 in the state named after its controller, and the star is shown.
	/// </summary>
	private Animator SetupOpen(ColorType col, bool anim_stop)
	{
		Animator anim;
		if (col == ColorType.PRISM)
		{
			ObjOpenGold.SetActive(false);
			ObjOpenWhite.SetActive(false);
			ObjOpenRed.SetActive(false);
			ObjOpenPrism.SetActive(true);
			anim = ObjOpenPrism.GetComponentInChildren<Animator>();
		}
		else if (col == ColorType.WHITE)
		{
			ObjOpenPrism.SetActive(false);
			ObjOpenWhite.SetActive(true);
			ObjOpenRed.SetActive(false);
			ObjOpenGold.SetActive(false);
			anim = ObjOpenWhite.GetComponentInChildren<Animator>();
		}
		else if (col == ColorType.RED)
		{
			ObjOpenPrism.SetActive(false);
			ObjOpenWhite.SetActive(false);
			ObjOpenRed.SetActive(true);
			ObjOpenGold.SetActive(false);
			anim = ObjOpenRed.GetComponentInChildren<Animator>();
		}
		else
		{
			ObjOpenPrism.SetActive(false);
			ObjOpenWhite.SetActive(false);
			ObjOpenRed.SetActive(false);
			ObjOpenGold.SetActive(true);
			anim = ObjOpenGold.GetComponentInChildren<Animator>();
		}

		if (anim_stop)
		{
			anim.Stop();
			var anims = anim.GetComponentsInChildren<Animator>();
			foreach (Animator a in anims)
			{
				a.Stop();
			}

			GameObject star = ss_uo.FindChildContains(anim.gameObject, "_star", true);
			star.SetActive(false);
		}
		else
		{
			anim.Play(anim.runtimeAnimatorController.name, 0, 0);
			var anims = anim.GetComponentsInChildren<Animator>();
			foreach (Animator a in anims)
			{
				a.Play(a.runtimeAnimatorController.name, 0, 0);
			}

			GameObject star = ss_uo.FindChildContains(anim.gameObject, "_star", true);
			star.SetActive(true);
		}
		return anim;
	}

	/// <summary>
	/// Relies on RarityT being ordered by rank: any card at or above PPR, or at or above SR for the
	/// free draw, counts.
	/// </summary>
	private bool ChkHighestRarity()
	{
		RarityT highest_rarity = RarityT.PPR;
		if (GachaMode == (int)GachaMenuMain.ModeT.FreeGacha)
		{
			highest_rarity = RarityT.SR;
		}
		foreach (SceneGachaData.GachaCardT card in Data.GachaCard)
		{
			if (card.Rarity >= highest_rarity)
			{
				return true;
			}
		}
		return false;
	}

	private void StartDspCard(int idx)
	{
		DspCard.SetActive(false);
		// Child 0 holds one frame per rarity, indexed by (int)Rarity; all frames are hidden, then
		// only the card's frame is shown.
		Transform dsp_child = DspCard.transform.GetChild(0);
		for (int i = 0; i < dsp_child.childCount; i++)
		{
			dsp_child.GetChild(i).gameObject.SetActive(false);
		}
		dsp_child.GetChild((int)Data.GachaCard[idx].Rarity).gameObject.SetActive(true);

		UITexture tex = DspCard.transform.GetChild(1).GetComponent<UITexture>();
		tex.mainTexture = CharacterData.Instance.GetCharaTexture(Data.GachaCard[idx].Card.cardId, CharacterData.CharaTexType.CARD);

		// The tween is reset while DspCard is inactive, so each card scales in from the beginning.
		TweenScale tween = DspCard.GetComponent<TweenScale>();
		tween.enabled = true;
		tween.duration = DspCardTime;
		tween.ResetToBeginning();

		DspCard.SetActive(true);

		string se_name = string.Empty;
		switch (Data.GachaCard[idx].Rarity)
		{
		default:
		case RarityT.N:
			se_name = "GACHA_RARE_0";
			break;
		case RarityT.R:
			se_name = "GACHA_RARE_0";
			break;
		case RarityT.SR:
			se_name = "GACHA_RARE_1";
			break;
		case RarityT.PR:
			se_name = "GACHA_RARE_2";
			break;
		case RarityT.PPR:
			se_name = "GACHA_RARE_2";
			break;
		}
		ss_uo.GetSound().PlaySe(se_name);
	}

	/// <summary>
	/// Works while PlayCloset is still running; the GoResult it starts sets Touched, which blocks
	/// later skips, taps and the Update trigger.
	/// </summary>
	public void ClickSkip()
	{
		if (Touched)
		{
			return;
		}
		ss_uo.GetSound().PlaySe("SE_TAP");
		StartCoroutine(GoResult());
	}

	public void ClickOnTouch()
	{
		if (Touched)
		{
			return;
		}
		ss_uo.GetSound().PlaySe("SE_TAP");
		ScreenTouchOk = true;
	}

	private IEnumerator GoResult()
	{
		Touched = true;
		ss_uo.Fade();
		while (ss_uo.IsFade())
		{
			yield return null;
		}
		ss_uo.GetSound().StopSe();
		if (m_scene_mana)
		{
			m_scene_mana.LoadSceneNextAdd("GachaResult");
		}
		else
		{
			UnityEngine.SceneManagement.SceneManager.LoadScene("GachaResult");
		}
	}
}
