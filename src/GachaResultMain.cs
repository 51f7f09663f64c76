/*
 * Shows the cards from one gacha draw and lets the player inspect them or go back to the gacha
 * menu. Awake resolves components and adjusts anchors. Start then has Data set up its lines and
 * card list, and this must come first because MakeHud reads that list. MakeHud clones one grid
 * cell per card, fills each cell's texture, level and new marker, and picks a random KumaSerif
 * line. Touched gates every input: it is true until the fade-in ends, while a card's status panel
 * is open, and once leaving starts.
 */
using UnityEngine;
using System.Collections;

public class GachaResultMain : MonoBehaviour
{
	public Transform	CardGrid;
	public GameObject	CardBase;
	public UILabel		KumaSerif;
	public GameObject	CharaStatusRoot;

	/// <summary>
	/// Each entry's local y is recalculated against the UIRoot by Common.CalcAnchorPos, once, in
	/// Awake.
	/// </summary>
	public Transform[] AnchorObj;

	private GachaResultData Data;
	private ss_SceneManager m_scene_mana;

	private CharacterWindow	CharaWindow;
	private CharacterStatus	CharaStatus;

	enum NextScene
	{
		Back,
		Forward,
	}

	//--引数で渡す値--
	[HideInInspector]
	public static int GachaCnt = 11;
	[HideInInspector]
	public static int GachaMode;
	//----

	private bool Touched = true;


	void Awake()
	{
		Data = GetComponent<GachaResultData>();
		m_scene_mana = FindObjectOfType<ss_SceneManager>();
		CharaWindow = CharaStatusRoot.GetComponentInChildren<CharacterWindow>();
		CharaStatus = CharaStatusRoot.GetComponentInChildren<CharacterStatus>();
		SetAnchorObj();
	}
	void Start()
	{
		Resources.UnloadUnusedAssets();
		Header.Instance.Open();
		Footer.Instance.Open(true);
		Data.InitKumaSerif();
		Data.GachaCardInit(GachaCnt);
		MakeHud();
		// Hidden only after Awake has found CharacterWindow and CharacterStatus beneath it, since
		// GetComponentInChildren skips inactive objects by default.
		CharaStatusRoot.SetActive(false);
		ChkGachaCnt1();
		ss_uo.GetSound().PlayBgm("GACHA", false);

		StartCoroutine(StartScene());
	}

	private IEnumerator StartScene()
	{
		ss_uo.FadeIn();
		while (ss_uo.IsFade())
		{
			yield return null;
		}
		Touched = false;
	}

	private void SetAnchorObj()
	{
		UIRoot uiroot = FindObjectOfType<UIRoot>();
		for (int i = 0; i < AnchorObj.Length; i++)
		{
			Vector3 pos_work = AnchorObj[i].localPosition;
			pos_work.y = Common.CalcAnchorPos(uiroot, pos_work.y);
            AnchorObj[i].localPosition = pos_work;
		}
	}

	private void ChkGachaCnt1()
	{
		UIGrid uiGrid = CardGrid.GetComponent<UIGrid>();
		if (GachaCnt == 1)
		{
			uiGrid.enabled = false;
			Vector3 pos_work = CardGrid.localPosition;
			// With a single card the grid layout is switched off and the one cell is pinned at
			// (-240, 207).
			pos_work.x = -240f;
			pos_work.y = 207f;
			CardGrid.localPosition = pos_work;
		}
		else
		{
			uiGrid.Reposition();
		}
	}

	void Update()
	{
		if (Touched)
		{
			return;
		}
	}

	private void MoveBack()
	{
		ss_uo.GetSound().PlaySe("SE_CANCEL");
		StartCoroutine(ExitScene(NextScene.Back));
	}

	private IEnumerator ExitScene(NextScene next_scene)
	{
		Touched = true;
		ss_uo.Fade();
		while (ss_uo.IsFade())
		{
			yield return null;
		}
		Header.Instance.Close();
		Footer.Instance.Close();
		switch (next_scene)
		{
		case NextScene.Back:
			if (m_scene_mana)
			{
				m_scene_mana.LoadSceneRoot("GachaMenu");
			}
			else
			{
				UnityEngine.SceneManagement.SceneManager.LoadScene("GachaMenu");
			}
			break;
		}
	}

	private void MakeHud()
	{
		CreateCard();
		SettingCard();
		int kuma = Random.Range(0, Data.KumaSerif.Length);
		KumaSerif.text = Data.KumaSerif[kuma];
	}

	private void CreateCard()
	{
		// Starts at 1 because the grid already holds one cell, so Count - 1 clones give one child
		// per card; for 11 cards, 10 clones plus the existing cell make children 0 to 10.
		for (int i = 1; i < Data.GachaCard.Count; i++)
		{
			GameObject card_obj = Instantiate(CardBase);
			card_obj.transform.SetParent(CardGrid, false);
			card_obj.name = CardBase.name;
		}
	}

	private void SettingCard()
	{
		//CardGridのResizeは自動で行われないため、Layout系の位置設定はCreate直後に行っておくこと
		for (int i = 0; i < Data.GachaCard.Count; i++)
		{
			Transform card_cell = CardGrid.GetChild(i);

			// The cell layout is fixed by child order: child 1 holds the card texture, the first
			// child of child 2 the level label, and child 3 the new marker.
			Transform touch_img = card_cell.GetChild(1);
			Transform level_label = card_cell.GetChild(2).GetChild(0);
			Transform new_img = card_cell.GetChild(3);

			string card_id = Data.GachaCard[i].Card.cardId;
			touch_img.GetComponent<UITexture>().mainTexture = CharacterData.Instance.GetCharaTexture(card_id, CharacterData.CharaTexType.CARD);
			level_label.GetComponent<UILabel>().text = "Lv" + Data.GachaCard[i].Card.level;
			new_img.gameObject.SetActive(Data.GachaCard[i].Card.isNew == 1);
		}
	}

	public void OnClickBackButton()
	{
		if (Touched)
		{
			return;
		}
		MoveBack();
	}

	public void OnClickCard(GameObject obj)
	{
		if (Touched)
		{
			return;
		}
		// Cells were filled in child order, so the sibling index equals the card's index in
		// Data.GachaCard.
		int card_idx = obj.transform.GetSiblingIndex();
		ss_uo.GetSound().PlaySe("SE_TAP");
		StartCoroutine(ClickCard(card_idx));
	}

	private IEnumerator ClickCard(int idx)
	{
		// Input is locked before the 0.2 s wait so further taps are ignored; CloseStatus,
		// registered as the window's back callback, unlocks it.
		Touched = true;

		yield return new WaitForSeconds(0.2f);

		OpenCharaStatus(idx);
	}

	private void OpenCharaStatus(int idx)
	{
		CharacterCardData new_card = new CharacterCardData();
		CharacterData.Instance.OverrideCard(new_card, Data.GachaCard[idx].Card);
		CharaWindow.Setup(new_card, CharacterData.CharaTexType.CARD);
		CharaStatus.Setup(CharaWindow.Chara);

		CharaWindow.SetBackCallback(CloseStatus);

		Header.Instance.Close();
		Footer.Instance.Close();

		CharaStatus.gameObject.SetActive(true);
		CharaStatusRoot.SetActive(true);
	}

	private void CloseStatus()
	{
		CharaStatus.gameObject.SetActive(false);
		CharaStatusRoot.SetActive(false);

		Header.Instance.Open();
		Footer.Instance.Open(true);

		Touched = false;
	}
}
