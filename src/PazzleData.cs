/*
 * Holds per-stage settings and the data the puzzle screen starts from. SetupMasterStage and
 * SetupCardSpattack fill static fields from master stage data before the scene is used. In the
 * scene, Awake runs RecvServer, which builds CHARA_COUNT deck characters and fills mission data
 * from the master path or the inspector debug path, depending on SetupMaster. It then sets up the
 * block lot and score, and last raises the flag that IsRecv reports. PazzleCharaDeck waits on that
 * flag and then shares the CharaData list.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;


/// <summary>
/// One entry per deck slot. Num is its slot index, Charge runs from 0 to the deck's maximum and
/// grows by gains scaled by ChargeRate, and Gauge and GaugeMax are bound by PazzleCharaDeck during
/// setup.
/// </summary>
[Serializable]
public class PazzleCharaData {
	public long Id;
	public int CharaId;
	public string CardId = String.Empty;
	public string Name = String.Empty;
	public string Skill = String.Empty;
	public PazzleBlock.BlockType Charm = PazzleBlock.BlockType.COOL;
	public CharacterFriendData[] Friends;
	public int Num = 0;
	
	public float Charge = 0.0f;
	public float ChargeRate = 1.0f;
	public ss_ManageValueGauge Gauge;
	public GameObject GaugeMax;
}

/// <summary>
/// Stage parameters passed to PazzleBlockLot.Setup through RecvServer.
/// </summary>
[Serializable]
public class PazzleMissionData {
	public int GameSec;
	
	public int[] CharaTypeArray;
	public int[] CyalumeArray;

	public int[] ScoreArray;
	
	public int TensionMax;
	public int TensionBonusIn;
	public float TensionDownSec;
	public float TensionComboSec;
	public int TensionDownValue;
	public int TensionComboAdd;
	public int TensionComboBoost;
	
	public int BlockLineX = 6;
	public int BlockLineY = 5;
	public int BlockTopY = 50;

	public void SetupGameSec() {
	}
}


public class PazzleData : MonoBehaviour {
	/// <summary>
	/// Number of deck characters read from the selected team; RecvCharaData indexes team.Deck from
	/// 0 up to this count.
	/// </summary>
	public static int CHARA_COUNT = 3;

	public static int DebugDifficult = 0;
	public static int DebugPieceChara = 4;
	public static int[] DebugPieceArray = { 1, 2, 3, 4, 5, 6, 7, 10, 11, 12, 14 };

	public static int DebugBombEraseCount = 6;

	public static int DebugLimitTime = 0;
	
	/// <summary>
	/// Piece types of the current stage. SetupPieceArray and the debug mission path replace it, and
	/// RecvMissionData copies it into the mission.
	/// </summary>
	public static int[] PieceArray = { 1, 2, 3, 4 };

	public static int ClearScore = 10000;
	public static int ClearExp = 999;
	public static string StageTitle = "デバッグ開始";
	public static string StageClear = "15000いいね❤を獲得";

	public static string GiftItem = "itm_jewel";
	public static string ClearBonus = String.Empty;
	public static int GiftCount = 1;

	public static int UseStamina = 99;

	public static int TutorialNum = 0;
	public static int StoryState = 0;

	public static float SpattackRate = 1.0f;

	/// <summary>
	/// Set by SetupMasterStage and cleared by ResetMasterStage; RecvServer picks the master or the
	/// debug mission path from it.
	/// </summary>
	public static bool SetupMaster = false;
	
	public bool DebugMissionDataSet = false;
	public PazzleMissionData DefaultMissionData = new PazzleMissionData();
	public PazzleMissionData DebugMissionData = new PazzleMissionData();

	public enum PresentType {
		N,
		R,
		P,
		S,
		VALUE,
	}

	List<PazzleCharaData> m_chara_data = new List<PazzleCharaData>();
	PazzleMissionData m_mission = new PazzleMissionData();
	PazzleBlockLot m_lot;
	/// <summary>
	/// Raised at the end of RecvServer and reported by IsRecv.
	/// </summary>
	bool m_recv = false;

	public List<PazzleCharaData> CharaData {
		get { return m_chara_data; }
	}

	public PazzleMissionData MissionData {
		get { return m_mission; }
	}

	void Awake() {
		// The lot must be found before RecvServer, which calls its Setup.
		m_lot = FindObjectOfType<PazzleBlockLot>();
		RecvServer();
	}

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	}

	void FixedUpdate () {
	}

	void LateUpdate () {

	}

	/// <summary>
	/// Clearing SetupMaster sends the next RecvServer down the debug mission path.
	/// </summary>
	public static void ResetMasterStage() {
		TutorialNum = 0;
		SpattackRate = 1.0f;
		SetupMaster = false;
		CharacterData.Instance.ResetCharaSpTexture();
	}

	public static void SetupMasterStage(net.MasterStage ms) {
		List<string> str_list = new List<string>();
		// Empty panel ids are skipped, so the list holds only the panels that are set, in panel
		// order.
		if( !string.IsNullOrEmpty(ms.panel1_character_id) ) str_list.Add(ms.panel1_character_id);
		if( !string.IsNullOrEmpty(ms.panel2_character_id) ) str_list.Add(ms.panel2_character_id);
		if( !string.IsNullOrEmpty(ms.panel3_character_id) ) str_list.Add(ms.panel3_character_id);
		if( !string.IsNullOrEmpty(ms.panel4_character_id) ) str_list.Add(ms.panel4_character_id);
		if( !string.IsNullOrEmpty(ms.panel5_character_id) ) str_list.Add(ms.panel5_character_id);
		if( !string.IsNullOrEmpty(ms.panel6_character_id) ) str_list.Add(ms.panel6_character_id);
		if( !string.IsNullOrEmpty(ms.panel7_character_id) ) str_list.Add(ms.panel7_character_id);
		SetupPieceArray(str_list);

		ClearScore = ms.clear_like_point;
		ClearExp = ms.user_exp;
		StageTitle = ms.name;
		GiftItem = ms.first_gift_id;
		GiftCount = ms.first_gift_count;
		UseStamina = ms.stamina;
		TutorialNum = 0;

		if( ms.category == 4 ) { //チュートリアルならば
			// For these stages the tutorial number is the third underscore part of the stage id,
			// so an id with parts a_b_2 gives 2; other stages keep 0.
			string[] id_array = ms.id.Split('_');
			if( id_array.Length > 2 ) {
				TutorialNum = int.Parse(id_array[2]);
			}
		}

		// Tutorial goals read master message 33 plus the tutorial number, so tutorial 2 reads
		// message 35. Without master data a local text is used, clamped to the last entry, so
		// tutorial 5 shows index 2. Other stages put the clear score in front of message 37 or a
		// local suffix.
		if( TutorialNum > 0 ) {
			if( WebMasterData.Instance.IsRecv ) {
				StageClear = WebMasterData.Instance.GetMessage(33 + TutorialNum);
			}
			else {
				string[] tuto_array = {
					"プリパズモードへ突入せよ",
					"メイキングドラマを発動せよ",
					"リズムパートへ突入せよ",
				};
				
				StageClear = tuto_array[Mathf.Min(TutorialNum - 1, tuto_array.Length - 1)];
			}
		}
		else {
			if( WebMasterData.Instance.IsRecv ) {
				StageClear = ClearScore + WebMasterData.Instance.GetMessage(37);
			}
			else {
				StageClear = ClearScore + "いいね❤を獲得";
			}
		}

		// StoryState changes only when the user's story list has an entry for
		// PazzleEntrance.StoryId; otherwise the previous value stays.
		net.StoryInfo si = UserPrefs.Instance.User.StoryInfo.Find((net.StoryInfo dt) => { return dt.storyId == PazzleEntrance.StoryId; });
		if( si != null ) {
			StoryState = si.state;
		}
		ClearBonus = ms.clear_gift_id;

		SetupMaster = true;

		// bgm_path must be an integer string, since int.Parse throws otherwise.
		RhythmMain.MusicIdx = int.Parse(ms.bgm_path);
	}

	/// <summary>
	/// Takes the second underscore part of each id as a piece number, so parts x_12 give 12. Ids
	/// without an underscore are skipped, and if none parse, PieceArray keeps its previous
	/// contents.
	/// </summary>
	static void SetupPieceArray(List<string> list) {
		List<int> result_list = new List<int>();
		for( int i = 0; i < list.Count; ++i ) {
			string[] str = list[i].Split('_');
			if( str.Length > 1 ) {
				result_list.Add(int.Parse(str[1]));
			}
		}

		if( result_list.Count > 0 ) {
			PieceArray = result_list.ToArray();
		}
	}

	/// <summary>
	/// Sums effect_ratio over every master entry that matches both a deck card and the stage, then
	/// reads the sum as a percentage with a floor of 1.0. A total of 130 gives 1.3 and 60 gives
	/// 1.0; no match or no master data also gives 1.0.
	/// </summary>
	public static void SetupCardSpattack(List<CharacterCardData> deck, string stage_id) {
		if( WebMasterData.Instance.IsRecv ) {
			List<net.MasterCardSpattack> mcs = WebMasterData.Instance.Master.masterCardSpattack;
			int result_rate = 0;
			for( int i = 0; i < deck.Count; ++i ) {
				CharacterCardData ccd = deck[i];
				for( int j = 0; j < mcs.Count; ++j ) {
					net.MasterCardSpattack spattack = mcs[j];
					if( ccd.CardId == spattack.card_id && spattack.stage_id == stage_id ) {
						result_rate += spattack.effect_ratio;
					}
				}
			}
			SpattackRate = (result_rate > 0) ? Mathf.Max(result_rate/100.0f, 1.0f) : 1.0f;
		}
		else {
			SpattackRate = 1.0f;
		}
	}

	public static int[] GetVoiceCharaArray() {
		return CharacterPiece.Instance.GetPieceCharaArray();
	}

	public bool IsRecv() {
		return m_recv;
	}

	/// <summary>
	/// Mission data must exist before the lot is set up, and the score is sized from the lot's
	/// count, so this order matters. m_recv is raised last, so IsRecv turns true only after all of
	/// the steps above have run.
	/// </summary>
	void RecvServer() {
		RecvCharaData();

		if( SetupMaster ) {
			RecvMissionData();
		}
		else {
			RecvMissionDataDebug();
		}

		m_lot.Setup(m_mission);

		PazzleScore score = FindObjectOfType<PazzleScore>();
		score.Setup(m_lot.GetLotCount());
		
		m_recv = true;
	}
	
	void RecvCharaData() {
		// Cleared first, so a repeat call does not append a second deck.
		m_chara_data.Clear();

		CharacterData cd = FindObjectOfType<CharacterData>();
		// With CharacterData present, the first CHARA_COUNT cards of the selected team are copied;
		// a deck shorter than that throws.
		if( cd != null ) {
			CharacterTeamData team = cd.GetSelectTeam();
			for( int i = 0; i < CHARA_COUNT; ++i ) {
				CharacterCardData src = team.Deck[i];
				PazzleCharaData data = new PazzleCharaData();
				data.Id = src.Id;
				data.CharaId = src.CharaId;
				data.CardId = src.CardId;
				data.Name = src.Name;
				data.Skill = src.Skill;
				// Charm becomes a block type by subtracting 1 and clamping to 0..6, so charm 1
				// gives type 0 and 9 gives 6.
				data.Charm = (PazzleBlock.BlockType)ss_u.Clampi(src.Charm-1, 0, 6);
				data.Friends = src.Friends.ToArray();
				data.Charge = 0;
				data.Num = i;
				m_chara_data.Add(data);
			}
		}
		else {
			// Without CharacterData, fixed placeholder characters are built so the screen can run
			// on its own; each gets two level-1 friends taken from the charm list.
			string[] name_array = { "らぁらDebug", "みれぃDebug", "そふぃDebug" };
			string[] dress_array = { "crd_01_0001", "crd_01_0002", "crd_01_0003" };
			int[] charm_array = { 0, 1, 2 };
			for( int i = 0; i < CHARA_COUNT; ++i ) {
				PazzleCharaData data = new PazzleCharaData();
				data.Id = i+1;
				data.CharaId = charm_array[i]+1;
				data.CardId = dress_array[i];
				data.Name = name_array[i];
				data.Skill = "SK_"+i;
				data.Charm = (PazzleBlock.BlockType)charm_array[i];
				CharacterFriendData[] friends = {
					new CharacterFriendData(charm_array[ss_u.Repeat(i+1, 0, charm_array.Length-1)], 1),
					new CharacterFriendData(charm_array[ss_u.Repeat(i+2, 0, charm_array.Length-1)], 1),
				};
				data.Friends = friends;
				data.Charge = 0;
				data.Num = i;
				m_chara_data.Add(data);
			}
		}
	}

	void RecvMissionData() {
		SetupMissionDataDefault();

		// Master stages override the default piece types and use the clear score as the single
		// score target.
		m_mission.CharaTypeArray = PieceArray;
		m_mission.ScoreArray = new int[] { ClearScore };

		if( TutorialNum > 0 ) {
			// Tutorial stages force a combo boost of 2.
			m_mission.TensionComboBoost = 2;
		}

		m_mission.SetupGameSec();
	}

	void SetupMissionDataDefault() {
		// Arrays are assigned by reference, so the mission shares CharaTypeArray and ScoreArray
		// with DefaultMissionData until they are replaced.
		m_mission.GameSec = DefaultMissionData.GameSec;
		m_mission.TensionMax = DefaultMissionData.TensionMax;
		m_mission.TensionBonusIn = DefaultMissionData.TensionBonusIn;
		m_mission.TensionDownValue = DefaultMissionData.TensionDownValue;
		m_mission.TensionDownSec = DefaultMissionData.TensionDownSec;
		m_mission.TensionComboSec = DefaultMissionData.TensionComboSec;
		m_mission.TensionComboAdd = DefaultMissionData.TensionComboAdd;
		m_mission.TensionComboBoost = DefaultMissionData.TensionComboBoost;
		m_mission.BlockLineX = DefaultMissionData.BlockLineX;
		m_mission.BlockLineY = DefaultMissionData.BlockLineY;
		m_mission.BlockTopY = DefaultMissionData.BlockTopY;
		m_mission.CharaTypeArray = DefaultMissionData.CharaTypeArray;
		m_mission.ScoreArray = DefaultMissionData.ScoreArray;
	}

	void RecvMissionDataDebug() {
		// Inspector debug values apply only when DebugMissionDataSet is on. Otherwise the defaults
		// are used as for master stages, without the piece and score overrides.
		if( DebugMissionDataSet ) {
			m_mission.GameSec = DebugMissionData.GameSec;
			m_mission.ScoreArray = DebugMissionData.ScoreArray;
			m_mission.TensionMax = DebugMissionData.TensionMax;
			m_mission.TensionBonusIn = DebugMissionData.TensionBonusIn;
			m_mission.TensionDownValue = DebugMissionData.TensionDownValue;
			m_mission.TensionDownSec = DebugMissionData.TensionDownSec;
			m_mission.TensionComboAdd = DebugMissionData.TensionComboAdd;
			m_mission.TensionComboBoost = DebugMissionData.TensionComboBoost;
			m_mission.TensionComboSec = DebugMissionData.TensionComboSec;

			List<int> piece_list = new List<int>();
			// Keeps the first DebugPieceChara entries of DebugPieceArray, so 4 gives 1, 2, 3, 4,
			// and also writes them to the static PieceArray.
			for( int i = 0; i < DebugPieceArray.Length; ++i ) {
				piece_list.Add(DebugPieceArray[i]);
				if( piece_list.Count >= DebugPieceChara ) break;
			}
			m_mission.CharaTypeArray = piece_list.ToArray();
			PieceArray = m_mission.CharaTypeArray;

			// Voices are loaded here for the team number and the characters from
			// GetVoiceCharaArray.
			ss_SoundLoader loader = ss_uo.GetSound().GetComponent<ss_SoundLoader>();
			loader.Load(CharacterData.Instance.TeamNum, GetVoiceCharaArray());

			// Difficulties 1 and 2 use a fixed cyalume list and their own BlockLine and BlockTopY
			// values. Any other value keeps the debug cyalume list with the values of difficulty 2
			// (7, 6 and 108).
			switch( DebugDifficult ) {
				case 1:
					m_mission.CyalumeArray = new int[] { 3,3,3,0,3,0 };
					m_mission.BlockLineX = 6;
					m_mission.BlockLineY = 5;
					m_mission.BlockTopY = 90;
				break;
				case 2:
					m_mission.CyalumeArray = new int[] { 3,3,3,0,3,0 };
					m_mission.BlockLineX = 7;
					m_mission.BlockLineY = 6;
					m_mission.BlockTopY = 108;
				break;
				default:
					m_mission.CyalumeArray = DebugMissionData.CyalumeArray;
					m_mission.BlockLineX = 7;
					m_mission.BlockLineY = 6;
					m_mission.BlockTopY = 108;
				break;
			}
		}
		else {
			SetupMissionDataDefault();
		}

		m_mission.SetupGameSec();
	}
}
