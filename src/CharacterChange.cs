/*
 * Runs the screen that swaps a card into one team slot. Awake builds a before window, an after
 * window and a status panel, and finds the scene's CharacterList. SetupFrom stores the team and
 * slot that PushOk uses, so it must run first; SetupTo shows the screen and stores the confirm and
 * cancel callbacks. Tapping a window opens the status panel, and closing that panel pushes
 * favorite changes back to the list.
 */
using UnityEngine;

public class CharacterChange : MonoBehaviour
{
	public GameObject TopRoot;
	public GameObject RootCharaFrom;
	public GameObject RootCharaTo;
	public GameObject CharaWindowRes;
	public GameObject CharaStatusRes;
	CharacterTeamData	m_team;
	CharacterWindow		m_window_from;
	CharacterWindow		m_window_to;
	CharacterStatus		m_status;
	CharacterList		m_chara_list;
	/// <summary>
	/// Deck index being replaced, set by SetupFrom.
	/// </summary>
	int	m_chara_slot;
	System.Action	m_callback;
	System.Action	m_callback_cancel;
	public bool	UseHeaderFooter = true;
	public CharacterStatus Status {
		get { return m_status; }
	}
	ss_SystemSound m_sound;
	void Awake()
	{
		m_sound = ss_uo.GetSound();

		Init();
	}
	void Start()
	{
	}
	void Update()
	{
	}
	void FixedUpdate()
	{
	}
	void LateUpdate()
	{
	}
	void Init()
	{
		// 変更前カード
		GameObject go = Instantiate(CharaWindowRes);
		m_window_from = go.GetComponent<CharacterWindow>();
		go.name = "CharaFrom";
		go.transform.SetParent(RootCharaFrom.transform, false);
		m_window_from.SpriteBefore.gameObject.SetActive(true);
		// 変更後カード
		go = Instantiate(CharaWindowRes);
		m_window_to = go.GetComponent<CharacterWindow>();
		go.name = "CharaTo";
		go.transform.SetParent(RootCharaTo.transform, false);
		m_window_to.SpriteAfter.gameObject.SetActive(true);
		// ステータス
		go = Instantiate(CharaStatusRes);
		m_status = go.GetComponent<CharacterStatus>();
		m_status.ButtonLockEnable = true;
		m_status.Init();
		go.name = "StatusRoot";
		// Placed beside TopRoot rather than under it, so hiding TopRoot does not hide the status
		// panel.
		go.transform.SetParent(TopRoot.transform.parent, false);
		m_chara_list = GameObject.FindObjectOfType<CharacterList>();
	}
	public void SetupFrom(CharacterTeamData team, int chara_slot)
	{
		m_team = team;
		m_chara_slot = chara_slot;
		m_window_from.Setup(m_team.Deck[chara_slot], CharacterData.CharaTexType.ICON);
		m_window_from.SetCharaCallback(OpenStatusFrom);
		m_status.Window.SetBackCallback(CloseStatus);
	}
	public void SetupTo(CharacterCardData chara, System.Action callback = null, System.Action callback_cancel = null)
	{
		m_window_to.Setup(chara, CharacterData.CharaTexType.ICON);
		m_window_to.SetCharaCallback(OpenStatusTo);
		m_status.Window.SetBackCallback(CloseStatus);
		TopRoot.SetActive(true);
		m_callback = callback;
		m_callback_cancel = callback_cancel;
	}
	void OpenStatusFrom()
	{
		// 何もセットされていなければ開かない
		if (m_window_from.Chara.Id == 0) {
			return;
		}
		OpenStatus(m_window_from.Chara);
	}
	void OpenStatusTo()
	{
		// 何もセットされていなければ開かない
		if (m_window_to.Chara.Id == 0) {
			return;
		}
		OpenStatus(m_window_to.Chara);
	}
	public void OpenStatus(CharacterCardData chara)
	{
		// Header and footer stay hidden while the status panel is shown, and CloseStatus restores
		// them.
		if (UseHeaderFooter) {
			Header.Instance.Close();
			Footer.Instance.Close();
		}
		m_status.gameObject.SetActive(true);
		m_status.Setup(chara);
	}
	public void CloseStatus()
	{
		// お気に入り登録された物に対する更新
		m_status.CheckFavorite();
		// Refreshes in the list every card in the panel's ListFavorite after CheckFavorite.
		for (int i = 0; i < m_status.ListFavorite.Count; ++i) {
			m_chara_list.UpdateListState(m_status.ListFavorite[i]);
		}
		m_status.gameObject.SetActive(false);
		if (UseHeaderFooter) {
			Header.Instance.Open();
			Footer.Instance.Open(true);
		}
		m_sound.PlaySe("SE_CANCEL");
	}
	public void PushOk()
	{
		int num = -1;
		// Finds where the incoming card already sits in the deck, keeping the last match, or -1
		// when it is not in the team; ChangeTeamChara receives both that index and the target
		// slot.
		for (int i = 0; i < m_team.Deck.Count; ++i) {
			if (m_team.Deck[i] == m_window_to.Chara) {
				num = i;
			}
		}
		m_team.ChangeTeamChara(m_window_to.Chara, m_chara_slot, num);
		// Skill and team name are refreshed after the swap so they reflect the new lineup.
		m_team.UpdateMakingSkill();
		m_team.SetTeamNameAuto();

		TopRoot.SetActive(false);
		// Both callbacks are optional.
		if (m_callback != null) {
			m_callback();
		}
		m_sound.PlaySe("SE_OK");
	}
	public void PushCancel()
	{
		TopRoot.SetActive(false);
		if (m_callback_cancel != null) {
			m_callback_cancel();
		}
		m_sound.PlaySe("SE_CANCEL");
	}
}
