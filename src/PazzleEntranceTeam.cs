/*
 * Handles the team panel: it shows the stamina cost and passes back requests to the entrance. It
 * moves on only when the chosen team can be set, and otherwise opens a notice dialog.
 */
using UnityEngine;
using net;

public class PazzleEntranceTeam : MonoBehaviour
{
	public UILabel LabelStamina;

	private ss_SystemSound m_sound;
	private PazzleEntrance m_entrance;



	private void Awake()
	{
		m_sound = ss_uo.GetSound();
		m_entrance = FindObjectOfType<PazzleEntrance>();
	}

	private void Start()
	{
		LabelStamina.text = PazzleData.UseStamina.ToString();
	}

	private void Update() { }
	private void FixedUpdate() { }
	private void LateUpdate() { }

	private void OpenDialogLack()
	{
		CommonDialog.Info info = new CommonDialog.Info();
		if ( WebMasterData.Instance.IsRecv == true ) {
			info.Title.Sentence = WebMasterData.Instance.GetMessage( 195 );
			info.Body.Sentence = WebMasterData.Instance.GetMessage( 193 );
		} else {
			info.Title.Sentence = "注意";
			info.Body.Sentence  = "ライブをするためには\nカードを３枚選択してセットしてください。";
		}
		info.FrameSize = new Vector2( 580, 360f );
		// The dialog has a single OK button, and closing it only dismisses the dialog.
		info.Buttons = new CommonDialog.ButtonId[] { CommonDialog.ButtonId.OK};
		CommonDialog.Instance.Open( info, CloseDialogLack );
	}

	// 足りないダイアログを閉じる.
	private void CloseDialogLack( CommonDialog.ButtonId res )
	{
		CommonDialog.Instance.Close();
	}

	public void PushBack()
	{
		// フェーズ遷移.
		m_entrance.ChangePhaseBack();
		m_sound.PlaySe( "SE_BACK" );
	}

	public void PushNext()
	{
		bool ok = true;

		CharacterData data = CharacterData.Instance;
		if ( data != null ) {
			CharacterTeamRoot root = FindObjectOfType<CharacterTeamRoot>();
			// A null result from SetSelectTeamNum blocks the move; without CharacterData the move
			// is allowed.
			ok = ( data.SetSelectTeamNum( root.TeamNum ) != null );
		}

		// From TEAM this asks for END, which starts the game request chain.
		if ( ok == true ) {
			// フェーズ遷移.
			m_entrance.ChangePhaseNext();
		} else {
			OpenDialogLack();
		}
	}
}
