/*
 * Fills the stage panel from the master stage that matches PazzleEntrance.StoryId. When master
 * data is missing it uses fixed fallback values instead. It also lays out the character piece
 * sprites centred under a root. Release clears the piece sprites when the entrance scene ends.
 */
using System;
using UnityEngine;
using net;

public class PazzleEntranceStage : MonoBehaviour
{
	public UILabel LabelTitle;
	public UILabel LabelClear;
	public UILabel LabelMessage;
	public UILabel LabelMusic;
	public UILabel LabelBandName;
	public UISprite[] DiffArray;
	public UISprite[] CyalumeArray;

	public GameObject RootCharaPiece;
	public UISprite[] CharaPieceArray;
	public float CharaPieceScaleMax = 1.5f;
	public int[] DebugPieceArray = { 1, 2, 3, 4 };

	private ss_SceneManager m_scene_mana;
	private ss_SystemSound m_sound;
	private PazzleEntrance m_entrance;



	private void Awake()
	{
		m_scene_mana = FindObjectOfType<ss_SceneManager>();
		m_sound = ss_uo.GetSound();
		m_entrance = FindObjectOfType<PazzleEntrance>();
	}

	private void Start()
	{
		Init();
	}

	private void Update() { }
	private void FixedUpdate() { }
	private void LateUpdate() { }

	// 初期化
	private void Init()
	{
		int score = 0;
		int diffculty = 0;
		int[] pieces = null;
		MasterStage data = null;

		if ( WebMasterData.Instance.IsRecv == true ) {
			data = WebMasterData.Instance.Master.masterStage.Find( dt => dt.id == PazzleEntrance.StoryId );
		}

		if ( data != null ) {
			LabelTitle.text = data.name;
			PazzleData.SetupMasterStage( data );
			score = PazzleData.ClearScore;
			diffculty = data.difficulty;
			pieces = PazzleData.PieceArray;
		} else {
			// Fallback used when master data was not received or no stage matches.
			score = 10000;
			diffculty = 2;
			pieces = DebugPieceArray;
		}

		LabelClear.text = PazzleData.StageClear;

		if ( WebMasterData.Instance.IsRecv == true ) {
			LabelMessage.text = WebMasterData.Instance.GetMessage( 22 );
		} else {
			LabelMessage.text = "アイドルピースは\nこれだよ！";
		}

		for ( int i = 0; i < DiffArray.Length; ++i ) {
			// The first difficulty sprites are shown: difficulty 2 shows entries 0 and 1.
			DiffArray[i].gameObject.SetActive( i < diffculty );
		}

		// キャラクターピースの配置.
		int baseWidth = CharaPieceArray[0].width;
		// Each piece's width is the total slot width split among the pieces, capped at
		// CharaPieceScaleMax times one slot. With a base of 100, four slots and two pieces,
		// min(200, 150) = 150; with four pieces it is 100.
		int room = Mathf.Min( (baseWidth * CharaPieceArray.Length) / pieces.Length, (int)(baseWidth * CharaPieceScaleMax) );
		for ( int i = 0; i < CharaPieceArray.Length; ++i ) {
			UISprite sprite = CharaPieceArray[i];
			// Slots beyond the piece count are hidden, and pieces beyond the slot count are not
			// shown.
			if ( i < pieces.Length ) {
				sprite.gameObject.SetActive( true );
				CharacterPiece.Instance.SetupSprite( sprite, pieces[i], 1 );
				sprite.width = room;
				Vector3 pos = sprite.transform.localPosition;
				pos.x = room * i;
				sprite.transform.localPosition = pos;
			} else {
				sprite.gameObject.SetActive( false );
			}
		}
		Vector3 rootPos = RootCharaPiece.transform.localPosition;
		// Centres the row: four pieces of width 100 sit at 0 to 300 and the root moves to -150,
		// which places them at -150, -50, 50 and 150. room / 2 truncates for odd widths.
		rootPos.x = ( ( pieces.Length - 1 ) * ( -1 ) ) * ( room / 2 );
		RootCharaPiece.transform.localPosition = rootPos;
	}

	public void Release()
	{
		for ( int i = 0; i < CharaPieceArray.Length; ++i ) {
			UISprite sprite = CharaPieceArray[i];
			sprite.atlas = null;
			sprite.spriteName = String.Empty;
		}
	}

	
	public void PushBack()
	{
		// シーンを戻る.
		if ( m_scene_mana != null && m_scene_mana.LoadSceneBack() ) {
			PazzleData.TutorialNum = 0;
			m_sound.PlaySe( "SE_CANCEL" );
		}
	}

	/// <summary>
	/// From STAGE this asks the entrance for TEAM.
	/// </summary>
	public void PushNext()
	{
		// フェーズ遷移.
		m_entrance.ChangePhaseNext();
		m_sound.PlaySe( "SE_BACK" );
	}
	
	
	public void PushMusicLeft()
	{
	}

	public void PushMusicRight()
	{
	}
}
