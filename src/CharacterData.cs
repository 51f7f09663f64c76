/*
 * Holds the player's owned character cards, their teams and per-character charm values in one
 * object that survives scene loads. It is filled either from a server profile response or, when
 * not logged in, from the inspector-set debug list. RecvServer is the entry point: it sets the
 * card history and charm entries, then builds the card list (each card completed from the master
 * card, rarity and evolution tables) and only then the teams, which find their members by uid in
 * that list. Team editing, removal and texture helpers all work on the same m_chara_list and
 * m_team_list. Each card's ListNum is kept equal to its index in m_chara_list so it can be passed
 * back as an index. The comparer classes at the end sort cards by one key, then character id, base
 * rarity and uid, in ascending or descending order.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// キャラクターデータ
/// </summary>
public class CharacterData : MonoBehaviour 
{
	/// <summary>
	/// キャラテクスチャタイプ
	/// </summary>
	public enum CharaTexType
	{
		/// <summary>立ち絵のアイコン</summary>
		ICON,
		/// <summary>立ち絵</summary>
		WHOLE,
		/// <summary>カード画像</summary>
		CARD,
		/// <summary>カード画像（小さい方）</summary>
		CARD_S,
	}

	/// <summary>
	/// デバッグのキャラ登録数
	/// </summary>
	public int DebugCharaEntry = 20;

	/// <summary>
	/// デバッグのキャラリスト
	/// </summary>
	public CharacterCardData[] DebugCharaList;

	/// <summary>画像なしテクスチャ</summary>
	public Texture CharaTexPadding;

	/// <summary>ロード中アイコン用の画像</summary>
	public Texture IconTexLoading;
	
	/// <summary>エントリーチーム</summary>
	[SerializeField]
	private CharacterTeamData m_team;

	/// <summary>エントリーチーム番</summary>
	[SerializeField]
	private int m_team_num;

	/// <summary>キャラクター所持リスト</summary>
	[SerializeField]
	private List<CharacterCardData> m_chara_list = new List<CharacterCardData>();
	
	/// <summary>カードリストにないキャラクターを扱うためのnull</summary>
	private CharacterCardData m_chara_null = new CharacterCardData();

	/// <summary>キャラクターの図鑑で触ったことのあるリスト</summary>
	[SerializeField]
	private List<string> m_card_history;
	
	/// <summary>チームリスト</summary>
	[SerializeField]
	private List<CharacterTeamData> m_team_list = new List<CharacterTeamData>();
	
	/// <summary>チーム選択番号</summary>
	[SerializeField]
	private int m_team_select = -1;
	
	/// <summary>スキルデータ</summary>
	private PazzleSkill m_skill;
	
	/// <summary>効果音再生用</summary>
	private ss_SystemSound m_sound;
	
	/// <summary>キャラ魅力度リスト</summary>
	[SerializeField]
	private List<CharacterCharmData> m_charm_list = new List<CharacterCharmData>();

	/// <summary>
	/// Gets the instance.
	/// </summary>
	/// <returns>The instance.</returns>
	private static CharacterData s_inst = null;
	/// <summary>
	/// Lazily resolves the instance through ss_uo.GetInstance with the given path and caches it in
	/// s_inst; later calls skip the lookup while the cached value is non-null.
	/// </summary>
	public static CharacterData GetInstance()
	{
		if(s_inst == null) {
			s_inst = ss_uo.GetInstance<CharacterData>("Pazzle/CharacterData");
		}
		return s_inst;
	}

	/// <summary>Instance</summary>
	public static CharacterData Instance {
		get { return GetInstance(); }
	}

	/// <summary>Team</summary>
	public CharacterTeamData Team {
		get { return m_team; }
	}

	/// <summary>TeamNum</summary>
	public int TeamNum {
		get { return m_team_num; }
	}

	/// <summary>TeamSelectNum</summary>
	public int TeamSelectNum {
		get { return m_team_select; }
	}

	/// <summary>CardHistory</summary>
	public List<string> CardHistory {
		get { return m_card_history; }
	}

	/// <summary>
	/// 初期化
	/// </summary>
	void Awake()
	{
		// Keeps this object across scene loads so the card and team state outlives each scene.
		DontDestroyOnLoad(this);
		m_skill = PazzleSkill.Instance;
		// Skill setup has to run before RecvServer below, because the debug card builder reads
		// skill data from m_skill for rarities above 2.
		m_skill.Setup();
		m_sound = ss_uo.GetSound();

		//	ログインしていなかった場合
		if(!Logined.Instance.IsLogined) {
			// Without a login there is no server profile, so the debug path builds cards and teams
			// from DebugCharaList instead.
			RecvServer(null);
		}
	}

	/// <summary>
	/// 開始時処理
	/// </summary>
	void Start() 
	{
		//	サウンド読み込み
		if(!Logined.Instance.IsLogined && m_sound != null) {
			// Sound loading happens only in the same not-logged-in case, and only when a sound
			// object was found in Awake.
			m_sound.GetComponent<ss_SoundLoader>().Load(
				0, CharacterPiece.Instance.GetPieceCharaArray() );
		}
	}

	/// <summary>
	/// 更新処理
	/// </summary>
	void Update () 
	{
	}

	/// <summary>
	/// FixedUpdate
	/// </summary>
	void FixedUpdate()
	{
	}

	/// <summary>
	/// LateUpdate
	/// </summary>
	void LateUpdate()
	{
	}
	
	/// <summary>
	/// サーバーからの情報を受信
	/// </summary>
	public void RecvServer(net.ResponseUserProfile response)
	{
		//	レスポンスがあった場合
		if(response != null) {
			//	キャラクターカードリストを設定
			m_card_history = response.cardHistory;

			//	キャラクターの魅力度
			var list_st = WebMasterData.Instance.Master.masterCharacter;
			// Appends one charm entry per master character without clearing m_charm_list first;
			// GetCharaBlockType reads the first entry whose CharaType matches.
			for(var i = 0; i < list_st.Count; i++) {
				var st = list_st[i];
				var cd = new CharacterCharmData(st.id, st.charm);
				m_charm_list.Add(cd);
			}

			// Cards must be built before teams, since RecvTeam looks up each member uid in
			// m_chara_list.
			RecvChara(response);
			RecvTeam(response);

		//	レスポンスがなかった場合: チーム選択画面からのデバッグ起動
		}else{
			// The debug history holds every debug card id in list order, repeats included.
			var list = new List<string>();
			for(int i = 0; i < DebugCharaList.Length; i++) {
				list.Add(DebugCharaList[i].CardId);
			}
			m_card_history = list;

			// RecvTeamDebug reads the first MEMBER_COUNT entries of m_chara_list, so the debug
			// cards must exist first and DebugCharaEntry must be at least MEMBER_COUNT.
			RecvCharaDebug();
			RecvTeamDebug();
		}
	}

	/// <summary>
	/// カード情報を一枚上書き
	/// </summary>
	/// <param name="chara">Chara.</param>
	/// <param name="card">Card.</param>
	public void OverrideCard(CharacterCardData chara, net.CardInfo card)
	{
		// Order matters: the server fields set CardId and level first, the master lookup keys on
		// CardId, and only then are the teams holding this card refreshed through its DeckFlag
		// bits.
		RecvChara(chara, card);
		RecvCharaMaster(chara);
		UpdateTeamParam(chara);
	}

	/// <summary>
	/// カード情報の追加
	/// </summary>
	/// <param name="card">Card.</param>
	public void AddCardInfo(net.CardInfo card)
	{
		var cd = new CharacterCardData();
		OverrideCard(cd, card);
		// ListNum is taken from Count before Add, so it equals the new card's index.
		cd.ListNum = m_chara_list.Count;
		m_chara_list.Add(cd);

		//	カード所持リストに追加
		if(!m_card_history.Contains(card.cardId)) {
			m_card_history.Add(card.cardId);
		}
	}

	/// <summary>
	/// カード情報の追加(List)
	/// </summary>
	/// <param name="list">List.</param>
	public void AddCardInfo(List<net.CardInfo> list)
	{
		for(var i = 0; i < list.Count; i++) {
			AddCardInfo(list[i]);
		}
	}

	/// <summary>
	/// キャラデータを受信
	/// </summary>
	private void RecvChara(net.ResponseUserProfile response)
	{
		// Rebuilds the list from scratch, numbering ListNum by response order, and completes the
		// master fields only after every card exists.
		m_chara_list.Clear(); 
		for(int i = 0; i < response.cards.Count; i++) {
			var cd = new CharacterCardData();
			RecvChara(cd, response.cards[i]);
			cd.ListNum = i;
			m_chara_list.Add(cd);
		}
		RecvCharaMaster();
	}

	/// <summary>
	/// キャラデータを受信
	/// </summary>
	private void RecvChara(CharacterCardData chara, net.CardInfo card)
	{
		chara.Id = card.uid;
		chara.SetCardId(card.cardId);
		chara.Level = card.level ;
		chara.Exp = card.exp;
		chara.Luck = card.luckPoint;
		// Any positive flag value becomes true; zero or negative becomes false.
		chara.Favorite = card.favorite > 0;
		chara.NewFlag = card.isNew > 0;
	}

	/// <summary>
	/// マスターからキャラ情報を設定(リスト)
	/// </summary>
	private void RecvCharaMaster()
	{
		for(var i = 0; i < m_chara_list.Count; i++) {
			RecvCharaMaster( m_chara_list[i] );
		}
	}

	/// <summary>
	/// マスターからキャラ情報を設定(個別)
	/// </summary>
	public static void RecvCharaMaster(CharacterCardData chara)
	{
		// Static so other code can complete a card it built itself; if master data or its card
		// table is missing, the card keeps only its server fields.
		var master = WebMasterData.Instance.Master;
		if(master == null || master.masterCard == null) {
			return;
		}
		var card_st = master.masterCard.Find(dt => dt.id == chara.CardId);
		if(card_st != null) {
			chara.Name = card_st.name;
			chara.Profile = card_st.description;
			chara.Costume = card_st.coordinate;
			// Only card_type 1 counts as a normal card; every other type is marked synthesis-only.
			chara.SynthesisOnly = (card_st.card_type == 1) ? false:true;

			// The rarity table lookup below matches on chara.RareBase, which is read after this
			// call.
			chara.SetRarity(card_st.rarity);
			chara.Skill = card_st.skill_id;
			chara.Making = card_st.dorama_id;
			chara.PathTexIcon = card_st.iconimage_path;
			chara.PathTexWhole = card_st.fullimage_path;
			chara.PathTexCard = card_st.cardimage_path;

			//	友好度
			var friends = new List<CharacterFriendData>();
			// Up to six friend slots are read; empty character ids are skipped, so Friends can
			// hold zero to six entries.
			AddFriendList(friends, card_st.strong1_character_id,
				card_st.strong1_value_min, card_st.strong1_value_max);
			AddFriendList(friends, card_st.strong2_character_id,
				card_st.strong2_value_min, card_st.strong2_value_max);
			AddFriendList(friends, card_st.strong3_character_id,
				card_st.strong3_value_min, card_st.strong3_value_max);
			AddFriendList(friends, card_st.strong4_character_id,
				card_st.strong4_value_min, card_st.strong4_value_max);
			AddFriendList(friends, card_st.strong5_character_id,
				card_st.strong5_value_min, card_st.strong5_value_max);
			AddFriendList(friends, card_st.strong6_character_id,
				card_st.strong6_value_min, card_st.strong6_value_max);
			chara.Friends = friends.ToArray();

			chara.Charm = card_st.charm;
		}
		// This and the evolution lookup run even when the card id is not in the master card table.
		var rare_st = master.masterRarity.Find(dt => dt.rarity == chara.RareBase);
		if(rare_st != null) {
			chara.Price = rare_st.price;
			// The evolution cost rate is stored scaled by 1000 and truncated, e.g. 1.25 becomes
			// 1250.
			chara.PriceEvol = (int)(rare_st.evolution_cost_rate * 1000);
			chara.ExpBase = rare_st.base_exp;
			// Lesson exp uses sp_exp only for card_type 2; for other types, or a card missing from
			// master, it equals base_exp.
			chara.ExpLesson = (card_st != null && card_st.card_type == 2) ? rare_st.sp_exp : rare_st.base_exp;
			chara.LevelMax = rare_st.max_level;
			chara.LuckMax = rare_st.max_luck_point;
		}
		// Collects the non-empty ids from the five evolution item slots in order; EvolCards is
		// null when the card has no evolution row and an empty array when all five slots are
		// empty.
		var evol_st = master.masterEvolution.Find(dt => dt.card_id == chara.CardId);
		if(evol_st != null) {
			var list = new List<string>();
			if(!string.IsNullOrEmpty(evol_st.item1_id)) {
				list.Add(evol_st.item1_id);
			}
			if(!string.IsNullOrEmpty(evol_st.item2_id)) {
				list.Add(evol_st.item2_id);
			}
			if(!string.IsNullOrEmpty(evol_st.item3_id)) {
				list.Add(evol_st.item3_id);
			}
			if(!string.IsNullOrEmpty(evol_st.item4_id)) {
				list.Add(evol_st.item4_id);
			}
			if(!string.IsNullOrEmpty(evol_st.item5_id)) {
				list.Add(evol_st.item5_id);
			}
			chara.EvolCards = list.ToArray();
		}else{
			chara.EvolCards = null;
		}

		// Power is computed only after its min and max are set, and friend data is refreshed after
		// Friends was assigned above.
		if(card_st != null) {
			chara.PowerMax = card_st.like_point_max;
			chara.PowerMin = card_st.like_point_min;
			chara.Power = chara.GetPower();
			chara.UpdateFriendData();
		}
	}

	/// <summary>
	/// 友情データのリストに追加
	/// </summary>
	private static void AddFriendList(List<CharacterFriendData> list_fr, string chara_id, int min, int max)
	{
		// The friend entry starts with 0 as its second constructor value and then takes its min
		// and max through Setup.
		if(!string.IsNullOrEmpty(chara_id)) {
			int chara = CharacterCardData.GetCharaNumber(chara_id);
			var fr = new CharacterFriendData(chara, 0);
			fr.Setup(min, max);
			list_fr.Add(fr);
		}
	}

	/// <summary>
	/// キャラデータのエントリー(デバッグ)
	/// </summary>
	private void RecvCharaDebug()
	{
		// Builds DebugCharaEntry cards by walking the debug list with an index passed through
		// ss_u.Repeat with bounds 0 and max1, so entries are reused when the entry count is larger
		// than the list.
		int max1 = DebugCharaList.Length - 1;
		for(int i = 0; i < DebugCharaEntry; i++) {
			var card_st = DebugCharaList[ss_u.Repeat(i, 0, max1)];
			var card = new CharacterCardData();

			if(card_st.SynthesisOnly) {
				// Synthesis-only debug cards are fixed at level 1 of 1 and copy only price and
				// lesson exp from the template.
				card.Name = "素材 " + card_st.CharaId;
				card.Id = card_st.Id;
				card.CardId = card_st.CardId;
				card.CharaId = card_st.CharaId;
				card.Price = card_st.Price;
				card.ExpLesson = card_st.ExpLesson;
				card.Level = 1;
				card.LevelMax = 1;
				card.SynthesisOnly = true;

			}else{
				// The rarity grows by one for each full pass over the debug list (i divided by its
				// length) before ss_u.Repeat with bounds 1 and 5; the suffix table below needs
				// Rare within 1 to 5.
				card.Rare = ss_u.Repeat(card_st.Rare + i / DebugCharaList.Length, 1, 5);
				string[] card_str = {
					" N", " R", " SR", " PR", " PPR"
				};
				card.Name = card_st.Name + card_str[card.Rare - 1];
				// Adding Rare times 1000 to the template Id gives the same template distinct uids
				// on different passes, e.g. Id 12 at Rare 3 becomes 3012.
				card.Id = card_st.Id + card.Rare * 1000; 
				card.CardId = card_st.CardId;
				card.CharaId = card_st.CharaId;
				card.Charm = card_st.Charm;
				card.Making = card_st.Making;
				// Level and luck drop by one every ten entries: entries 0 to 9 get 99, entry 25
				// gets 97.
				card.Level = 99 - i / 10;
				card.LevelMax = 99;
				card.PowerMax = 1000;
				card.PowerMin = 10;
				card.Power = card.GetPower();
				card.Luck = 99 - i / 10;
				card.LuckMax = 99;
				// For example, Level 99 at Rare 3 gives 99*300 + (10<<3) = 29700 + 80 = 29780.
				card.Price = card.Level * (card.Rare * 100) + (10 << card.Rare);
				card.PriceEvol = card.Rare * 1000;
				card.ExpBase = 10 * card.Rare;
				card.ExpLesson = card.ExpBase; 
				card.Exp = 0;
				if(card.Rare > 2) {
					// Cards above rarity 2 take a skill from the PazzleSkill table, picked by the
					// template's Luck plus its Rare minus 1 and passed through ss_u.Repeat with
					// bounds 1 and 15; lower rarities keep the template's skill.
					int skill_num = ss_u.Repeat(card_st.Luck + (card_st.Rare - 1), 1, 15);
					card.Skill = m_skill.GetData((PazzleSkill.SkillType)skill_num).DataId;
				}else{
					card.Skill = card_st.Skill;
				}
				card.Costume = card_st.Costume;
				card.Friends = card_st.Friends;
				card.Profile = card_st.Profile;
				card.Costume = card_st.Costume;
				card.EvolCards = card_st.EvolCards;
			}
			card.PathTexCard = card_st.PathTexCard;
			card.PathTexWhole = card_st.PathTexWhole;
			card.PathTexIcon = card_st.PathTexIcon;
			card.ListNum = m_chara_list.Count;
			m_chara_list.Add(card);
		}
	}

	/// <summary>
	/// チームデータを受信
	/// </summary>
	private void RecvTeam(net.ResponseUserProfile response)
	{
		// Always builds exactly TEAM_COUNT teams; server teams beyond that count are ignored and
		// missing ones start empty.
		m_team_list.Clear();
		for(int i = 0; i < CharacterTeamData.TEAM_COUNT; i++) {
			net.TeamInfo team_st = null;
			if(i < response.teams.Count) {
				team_st = response.teams[i];
			}
			//	チームデータ作成
			var team = new CharacterTeamData();
			team.TeamNum = i;

			//	チーム入り確認
			for(int i2 = 0; i2 < CharacterTeamData.MEMBER_COUNT; i2++) {
				bool update = false;
				if(team_st != null && i2 < team_st.memberUids.Count) {
					//	所持カードリストからチームリストと一致する情報を探す
					long uid = team_st.memberUids[i2];
					var card = m_chara_list.Find(dt => dt.Id == uid);
					if(card != null) {
						team.EntryTeamChara( card );
						update = true;
					}
				}

				//	空欄だった場合
				if(!update) {
					team.EntryTeamChara( m_chara_null );
				}
			}

			//	チームプロフィールを適用
			if(team_st != null && !string.IsNullOrEmpty(team_st.name)) {
				team.TeamName = team_st.name;
			}else{
				//	チーム名設定
				team.SetTeamNameAuto();
			}

			//	特性スキルの設定
			team.UpdateMakingSkill();

			m_team_list.Add(team);
		}

		// mainTeamId is 1-based: 2 selects index 1, while 0 or any value above TEAM_COUNT falls
		// back to index 0.
		int select_num = response.mainTeamId;
		if(select_num > 0 && select_num <= CharacterTeamData.TEAM_COUNT) {
			select_num -= 1;
		}else{
			select_num = 0;
		}
		m_team = m_team_list[select_num];
		m_team_num = select_num;
	}

	/// <summary>
	/// チームデータを受信
	/// </summary>
	private void RecvTeamDebug()
	{
		// Unlike RecvTeam this does not clear m_team_list first; team 0 gets the first
		// MEMBER_COUNT debug cards and the other teams get only placeholders.
		for(int i = 0; i < CharacterTeamData.TEAM_COUNT; i++) {
			//	チームデータ作成
			var team = new CharacterTeamData();
			//	チームエントリー
			for(int i2 = 0; i2 < CharacterTeamData.MEMBER_COUNT; i2++) {
				if(i == 0) {
					team.EntryTeamChara( m_chara_list[i2] );
				//	絶対誰も居ない状態
				}else{
					team.EntryTeamChara( m_chara_null );
				}
			}
			// Debug team names are numbered from 1.
			team.TeamName = "チーム " + (i + 1);
			team.TeamNum = i;
			m_team_list.Add(team);
		}
		m_team = m_team_list[0];
		m_team_num = 0;

		//	特性設定
		m_team.UpdateMakingSkill();
	}

	/// <summary>
	/// チーム変更
	/// </summary>
	public CharacterTeamData ChangeTeam(int num)
	{
		if(num >= 0 && num < m_team_list.Count) {
			// The switch happens only when the team's first slot holds a card with a positive Id;
			// otherwise null is returned and the current team stays as it was.
			if(m_team_list[num].Deck[0].Id > 0) {
				m_team_num = num;
				m_team = m_team_list[m_team_num];
				return m_team;
			}
		}
		return null;
	}

	/// <summary>
	/// チームを取得
	/// </summary>
	public CharacterTeamData GetTeam(int num)
	{
		if(num >= 0 && num < m_team_list.Count) {
			return m_team_list[num];
		}
		return null;
	}

	/// <summary>
	/// 選択中のチームを取得
	/// </summary>
	public CharacterTeamData GetSelectTeam()
	{
		// An index of -1 means no selection, so the entry team is returned instead.
		if(m_team_select >= 0) {
			return m_team_list[m_team_select];
		}
		return Team;
	}

	/// <summary>
	/// 選択中のチームを設定
	/// </summary>
	public CharacterTeamData SetSelectTeamNum(int num)
	{
		if(num >= 0 && num < m_team_list.Count) {
			// Only teams whose GetMemberCount reaches MEMBER_COUNT can be selected.
			if(m_team_list[num].GetMemberCount() == CharacterTeamData.MEMBER_COUNT) {
				m_team_select = num;
				return m_team_list[num];
			}
		}
		return null;
	}

	/// <summary>
	/// 選択中のチームをクリア
	/// </summary>
	public void ClearSelectTeamNum()
	{
		m_team_select = -1;
	}

	/// <summary>
	/// チームが編成に入っているキャラパラメータを修正する
	/// </summary>
	/// <param name="chara">Chara.</param>
	public void UpdateTeamParam(CharacterCardData chara)
	{
		if(chara.DeckFlag > 0) {
			for(var i = 0; i < m_team_list.Count; i++) {
				// DeckFlag is a bitmask with bit i set for team i, e.g. 5 (binary 101) refreshes
				// teams 0 and 2.
				if((chara.DeckFlag & (1 << i)) > 0) {
					m_team_list[i].UpdateTeamParam();
				}
			}
		}
	}

	/// <summary>
	/// キャラクターを取得
	/// </summary>
	public CharacterCardData GetChara(int num)
	{
		// Indices at or past the end give null.
		if(num < m_chara_list.Count) {
			return m_chara_list[num];
		}
		return null;
	}

	/// <summary>
	/// キャラクター数を取得
	/// </summary>
	public int GetCharaCount()
	{
		return m_chara_list.Count;
	}

	/// <summary>
	/// 入手履歴用キャラクターを取得
	/// </summary>
	public CharacterCardData GetCharaGot(int num)
	{
		// Reads the inspector debug list, not the owned card list.
		if(num < DebugCharaList.Length) {
			return DebugCharaList[num];
		}
		return null;
	}

	/// <summary>
	/// 入手履歴用キャラクター数を取得
	/// </summary>
	public int GetCharaGotCount()
	{
		return DebugCharaList.Length;
	}

	/// <summary>
	/// 一覧リストナンバーを更新する
	/// </summary>
	private void UpdateListNum()
	{
		for(int i = 0; i < m_chara_list.Count; i++) {
			m_chara_list[i].ListNum = i;
		}
	}

	/// <summary>
	/// テクスチャをロードする(static)
	/// </summary>
	public static Texture LoadCharaTexture(string card_id, CharaTexType tex_type = default(CharaTexType))
	{
		// The padding texture is returned when master data has not arrived, the id is not in the
		// master table, or the loader returns null.
		if(WebMasterData.Instance.IsRecv) {
			var card_st = WebMasterData.Instance.Master.masterCard.Find(dt => dt.id == card_id);
			if(card_st != null) {
				Texture tex = null;
				switch(tex_type) {
				case CharaTexType.ICON:
					tex = CommonResourceLoad.LoadTextureIcon( card_st.iconimage_path, null );
					break;
				case CharaTexType.WHOLE:
					tex = CommonResourceLoad.LoadTextureWhole( card_st.fullimage_path, null );
					break;
				case CharaTexType.CARD:
					tex = CommonResourceLoad.LoadTextureCard( card_st.cardimage_path, null );
					break;
				case CharaTexType.CARD_S:
					// The small card image path is the card image path with "_S" appended.
					tex = CommonResourceLoad.LoadTextureCardSmall( card_st.cardimage_path + "_S", null );
					break;
				}
				if(tex != null) {
					return tex;
				}
			}
		}
		return Instance.CharaTexPadding;
	}

	/// <summary>
	/// テクスチャをロードする
	/// </summary>
	public Texture GetCharaTexture(CharacterCardData card, CharaTexType tex_type = default(CharaTexType))
	{
		// A null card, or a loader returning null, gives the padding texture.
		if(card != null) {
			Texture tex = null;
			switch(tex_type) {
			case CharaTexType.ICON:
				tex = card.LoadTexIcon();
				break;
			case CharaTexType.WHOLE:
				tex = card.LoadTexWhole();
				break;
			case CharaTexType.CARD:
				tex = card.LoadTexCard();
				break;
			case CharaTexType.CARD_S:
				tex = CommonResourceLoad.LoadTextureCardSmall( card.PathTexCard + "_S", null );
				break;
			}
			if(tex != null) {
				return tex;
			}
		}
		return CharaTexPadding;
	}

	/// <summary>
	/// テクスチャをロードする
	/// </summary>
	public Texture GetCharaTexture(string card_id, CharaTexType tex_type = default(CharaTexType))
	{
		// Uses the first owned card with this id; if none is owned, card is null and the padding
		// texture comes back.
		CharacterCardData card = m_chara_list.Find(dt => dt.CardId == card_id);
		return GetCharaTexture(card, tex_type);
	}

	/// <summary>
	/// キャラクターのテクスチャをセットする
	/// </summary>
	public void LoadCharaTexture(CharacterCardData card, UITexture uit, CharaTexType tex_type = default(CharaTexType))
	{
		if(card != null) {
			switch(tex_type) {
			case CharaTexType.ICON:
				// Special paths set by SetupCharaSpTexture win over the normal ones; the small
				// card type always uses the normal card path.
				if(!string.IsNullOrEmpty(card.PathTexIconSp)) {
					CommonResourceLoad.LoadTextureIcon(card.PathTexIconSp, uit);
				}else{
					CommonResourceLoad.LoadTextureIcon(card.PathTexIcon, uit);
				}
				break;
			case CharaTexType.WHOLE:
				if(!string.IsNullOrEmpty(card.PathTexWholeSp)) {
					CommonResourceLoad.LoadTextureWhole(card.PathTexWholeSp, uit);
				}else{
					CommonResourceLoad.LoadTextureWhole(card.PathTexWhole, uit);
				}
				break;
			case CharaTexType.CARD:
				if(!string.IsNullOrEmpty(card.PathTexCardSp)) {
					CommonResourceLoad.LoadTextureCard(card.PathTexCardSp, uit);
				}else{
					CommonResourceLoad.LoadTextureCard(card.PathTexCard, uit);
				}
				break;
			case CharaTexType.CARD_S:
				CommonResourceLoad.LoadTextureCardSmall(card.PathTexCard + "_S", uit);
				break;
			}
		}
	}

	/// <summary>
	/// キャラの特殊テクスチャ設定
	/// </summary>
	public void SetupCharaSpTexture(string stage_id)
	{
		//	マスター未受信の場合は何もしない
		if(WebMasterData.Instance.IsRecv) {
			var list_mst = WebMasterData.Instance.Master.masterCard;
			var list_sp = WebMasterData.Instance.Master.masterCardSpattack;
			// For each owned card, the first special-attack row matching both its card id and the
			// stage copies the special image paths from its master card; cards without a match
			// keep whatever special paths they already had.
			for(int i = 0; i < m_chara_list.Count; i++) {
				var card = m_chara_list[i];
				for(int i2 = 0; i2 < list_sp.Count; i2++) {
					var sp = list_sp[i2];
					if(card.CardId == sp.card_id && sp.stage_id == stage_id) {
						var mst_sp = list_mst.Find(dt => dt.id == card.CardId);
						card.PathTexIconSp = mst_sp.sp_iconimage_path;
						card.PathTexWholeSp = mst_sp.sp_fullimage_path;
						card.PathTexCardSp = mst_sp.sp_cardimage_path;
						break;
					}
				}
			}
			// The entry team's deck is also prepared for the stage.
			PazzleData.SetupCardSpattack(m_team.Deck, stage_id);
		}
	}
	
	/// <summary>
	/// キャラの特殊テクスチャ終了
	/// </summary>
	public void ResetCharaSpTexture()
	{
		//	SP画像をリセット
		for(int i = 0; i < m_chara_list.Count; i++) {
			var card = m_chara_list[i];
			// Clearing the special paths makes LoadCharaTexture use the normal paths again.
			card.PathTexIconSp = null;
			card.PathTexWholeSp = null;
			card.PathTexCardSp = null;
		}
	}
	
	/// <summary>
	/// テクスチャ破棄
	/// </summary>
	public void UnloadTexture(Texture tex)
	{
		// Destroys only textures that are neither the shared loading nor the padding texture and
		// that are in ARGB32 format; other textures are left alone.
		if(tex != null) {				//	ヌルじゃなくて
		if(tex != IconTexLoading) {		//	ロード中テクスチャではなくて
		if(tex != CharaTexPadding) {	//	パディングテクスチャではない
		if(((Texture2D)tex).format == TextureFormat.ARGB32) {	//	個別ロードなら
			GameObject.Destroy(tex);
		}}}}
	}

	/// <summary>
	/// チーム内のキャラを取り換える
	/// </summary>
	public void ChangeTeamChara(int team, int chara_slot, int chara)
	{
		// chara is an index into m_chara_list, matching a card's ListNum.
		if(team < m_team_list.Count && chara < m_chara_list.Count) {
			m_team_list[team].ChangeTeamChara(m_chara_list[chara], chara_slot);
			m_team_list[team].UpdateMakingSkill();
		}
	}

	/// <summary>
	/// チーム内のキャラクターをクリアする
	/// </summary>
	public void ClearTeamChara(int team, int chara_slot)
	{
		// Puts the placeholder into the slot without refreshing the trait skill; the caller is
		// expected to do that.
		if(team < m_team_list.Count) {
			m_team_list[team].ChangeTeamChara(m_chara_null, chara_slot);
		}
	}

	/// <summary>
	/// チーム内のキャラクターをクリアする
	/// </summary>
	public void ClearTeamChara(int team)
	{
		int min = 0;
		if(m_team_num == team) {
			// For the current entry team slot 0 stays, so only slots 1 onward are cleared.
			min = 1;	//	主人公チームのときは主人公を動かさない
		}
		for(int i = min; i < CharacterTeamData.MEMBER_COUNT; i++) {
			ClearTeamChara(team, i);
		}
		m_team_list[team].UpdateMakingSkill();
	}

	/// <summary>
	/// チームにキャラを並べなおす
	/// </summary>
	public void CoordinateTeam(int team)
	{
		if(team >= 0 && team < m_team_list.Count) {
			//	一回クリア
			for(int i = 0; i < CharacterTeamData.MEMBER_COUNT; i++) {
				ClearTeamChara(team, i);
			}
			var my_team = m_team_list[team];
			var list = new List<CharacterCardData>(m_chara_list.ToArray());
			// Sorts a copy so the owned list order and ListNum values stay unchanged.
			list.Sort(delegate(CharacterCardData a, CharacterCardData b) {
				return b.Power - a.Power;	//	数値の大きい順
			});

			int cur = 0;
			int next = 0;
			// Fills slots in order of power and skips any card whose CharaId already sits in the
			// deck. For example, powers 800 and 800 for the same character, then 500 for another,
			// yield 800 and then 500. Slots stay as placeholders if cards run out.
			while(cur < CharacterTeamData.MEMBER_COUNT) {
				if(next >= list.Count) {
					break;
				}
				var card = list[next++];

				//	既存チームと同じキャラならすっ飛ばす
				if(my_team.Deck.Find(dt => dt.CharaId == card.CharaId) != null) {
					continue;
				}

				// Passing ListNum as the index relies on ListNum matching the card's position in
				// m_chara_list.
				ChangeTeamChara(team, cur, card.ListNum);
				cur++;
			}
			my_team.UpdateMakingSkill();
		}
	}

	/// <summary>
	/// キャラを所持リストから削除
	/// </summary>
	public int RemoveChara(CharacterCardData[] array)
	{
		// Sums the Price of cards actually removed and renumbers once at the end: removing owned
		// cards priced 100 and 200 plus one unowned card returns 300.
		int price = 0;
		bool update = false;
		for(int i = 0; i < array.Length; i++) {
			var dt = array[i];
			if(RemoveChara(dt, false)) {
				price += dt.Price;
				update = true;
			}
		}
		if(update) {
			UpdateListNum();
		}
		return price;
	}

	/// <summary>
	/// キャラを所持リストから削除
	/// </summary>
	public bool RemoveChara(CharacterCardData data, bool update_list = true)
	{
		// Matches by reference, so a copy with equal fields is not removed.
		if(m_chara_list.Contains(data)) {
			m_chara_list.Remove(data);
			if(update_list) {
				UpdateListNum();
			}
			return true;
		}
		return false;
	}

	/// <summary>
	/// キャラを所持リストから削除
	/// </summary>
	public int RemoveCardId(string[] array)
	{
		int price = 0;
		bool update = false;
		for(int i = 0; i < array.Length; i++) {
			// Removes the first owned card per id, so an id listed twice removes two copies if two
			// are owned.
			var card = m_chara_list.Find(dt => dt.CardId.CompareTo(array[i]) == 0);
			if(card != null) {
				if(RemoveChara(card)) {
					price += card.Price;
					update = true;
				}
			}
		}
		if(update) {
			UpdateListNum();
		}
		return price;
	}

	/// <summary>
	/// キャラを所持リストから削除
	/// </summary>
	public void RemoveUid(long[] array)
	{
		bool update = false;
		for(int i = 0; i < array.Length; i++) {
			// Looks cards up by uid; uids that are not owned are skipped.
			var card = m_chara_list.Find(dt => dt.Id == array[i]);
			if(card != null) {
				if(RemoveChara(card)) {
					update = true;
				}
			}
		}
		if(update) {
			UpdateListNum();
		}
	}

	/// <summary>
	/// キャラの配置場所を参照する
	/// </summary>
	public PazzleBlock.BlockType GetCharaBlockType(int chara)
	{
		// A charm of 3 gives 2 before ss_u.Clampi with bounds 0 and 6; a charm of 0 or a character
		// with no entry gives NOUGHT.
		var st = m_charm_list.Find(dt => dt.CharaType == chara);
		if(st != null && st.Charm > 0) {
			return (PazzleBlock.BlockType)ss_u.Clampi(st.Charm - 1, 0, 6);
		}
		return PazzleBlock.BlockType.NOUGHT;
	}

	/// <summary>
	/// ウェブ用チームのリストを取得
	/// </summary>
	public List<net.TeamInfo> GetWebTeamList()
	{
		// One entry per team, in team order.
		var list = new List<net.TeamInfo>();
		for(int i = 0; i < m_team_list.Count; i++) {
			list.Add(m_team_list[i].GetWebTeamInfo());
		}
		return list;
	}
}

/// <summary>
/// BaseCompare
/// </summary>
public class CharacterBaseCompare : IComparer<CharacterCardData>
{
	/// <summary>昇順なら真</summary>
	protected bool m_upper;

	/// <summary>
	/// コンストラクタ
	/// </summary>
	public CharacterBaseCompare(bool upper)
	{
		m_upper = upper;
	}

	/// <summary>
	/// value を比較
	/// </summary>
	public int CompareValue<T>(T v1, T v2) where T : System.IComparable
	{
		// With m_upper true the natural order is kept, otherwise it is flipped: Level 10 against
		// 20 gives -1 ascending and 1 descending.
		if(v1.CompareTo(v2) > 0) {
			return m_upper ? 1 : -1;
		}else if(v1.CompareTo(v2) < 0) {
			return m_upper ? -1 : 1;
		}
		return 0;
	}

	/// <summary>
	/// IDで比較
	/// </summary>
	public virtual int Compare(CharacterCardData d1, CharacterCardData d2)
	{
		// The base comparer orders by uid alone.
		return CompareValue<long>(d1.Id, d2.Id);
	}

	/// <summary>
	/// IDを取得
	/// </summary>
	protected int GetCharaId(CharacterCardData card)
	{
		// Synthesis-only cards map to CharaId+1000000 when ascending and to -CharaId when
		// descending, e.g. 7 becomes 1000007 or -7, so with positive ids below one million they
		// sort after normal cards either way.
		if(card.SynthesisOnly) {
			return m_upper ? (card.CharaId + 1000000) : (-card.CharaId);
		}
		return card.CharaId;
	}
}

/// <summary>
/// レベルで並び替え
/// </summary>
public class CharacterLevelCompare : CharacterBaseCompare
{
	/// <summary>
	/// コンストラクタ
	/// </summary>
	public CharacterLevelCompare(bool upper) : base(upper)
	{
	}
	
	/// <summary>
	/// 比較
	/// </summary>
	public override int Compare(CharacterCardData d1, CharacterCardData d2)
	{
		int vb;
		// Ties fall through level, then character id, then base rarity, then uid.
		vb = CompareValue<int>(d1.Level, d2.Level);
		if(vb != 0) {
			return vb;
		}
		vb = CompareValue<int>(GetCharaId(d1), GetCharaId(d2));
		if(vb != 0) {
			return vb;
		}
		vb = CompareValue<int>(d1.RareBase, d2.RareBase);
		if(vb != 0) {
			return vb;
		}
		vb = CompareValue<long>(d1.Id, d2.Id);
		return vb;
	}
}

/// <summary>
/// レアで並び替え
/// </summary>
public class CharacterRareCompare : CharacterBaseCompare
{
	/// <summary>
	/// コンストラクタ
	/// </summary>
	public CharacterRareCompare(bool upper) : base(upper)
	{
	}
	
	/// <summary>
	/// 比較
	/// </summary>
	public override int Compare(CharacterCardData d1, CharacterCardData d2)
	{
		int vb;
		// Same chain as the level comparer but without level.
		vb = CompareValue<int>(d1.RareBase, d2.RareBase);
		if(vb != 0) {
			return vb;
		}
		vb = CompareValue<int>(GetCharaId(d1), GetCharaId(d2));
		if(vb != 0) {
			return vb;
		}
		vb = CompareValue<long>(d1.Id, d2.Id);
		return vb;
	}
}

/// <summary>
/// いいねで並び替え
/// </summary>
public class CharacterIineCompare : CharacterBaseCompare
{
	/// <summary>
	/// コンストラクタ
	/// </summary>
	public CharacterIineCompare(bool upper) : base(upper)
	{
	}
	
	/// <summary>
	/// 比較
	/// </summary>
	public override int Compare(CharacterCardData d1, CharacterCardData d2)
	{
		int vb;
		// Power first, then the shared tie-break chain.
		vb = CompareValue<int>(d1.Power, d2.Power);
		if(vb != 0) {
			return vb;
		}
		vb = CompareValue<int>(GetCharaId(d1), GetCharaId(d2));
		if(vb != 0) {
			return vb;
		}
		vb = CompareValue<int>(d1.RareBase, d2.RareBase);
		if(vb != 0) {
			return vb;
		}
		vb = CompareValue<long>(d1.Id, d2.Id);
		return vb;
	}
}

/// <summary>
/// 運で並び替え
/// </summary>
public class CharacterLuckCompare : CharacterBaseCompare
{
	/// <summary>
	/// コンストラクタ
	/// </summary>
	public CharacterLuckCompare(bool upper) : base(upper)
	{
	}
	
	/// <summary>
	/// 比較
	/// </summary>
	public override int Compare(CharacterCardData d1, CharacterCardData d2)
	{
		int vb;
		// Luck first, then the shared tie-break chain.
		vb = CompareValue<int>(d1.Luck, d2.Luck);
		if(vb != 0) {
			return vb;
		}
		vb = CompareValue<int>(GetCharaId(d1), GetCharaId(d2));
		if(vb != 0) {
			return vb;
		}
		vb = CompareValue<int>(d1.RareBase, d2.RareBase);
		if(vb != 0) {
			return vb;
		}
		vb = CompareValue<long>(d1.Id, d2.Id);
		return vb;
	}
}

/// <summary>
/// キャラで並び替え
/// </summary>
public class CharacterCharaCompare : CharacterBaseCompare
{
	/// <summary>
	/// コンストラクタ
	/// </summary>
	public CharacterCharaCompare(bool upper) : base(upper)
	{
	}

	/// <summary>
	/// 比較
	/// </summary>
	public override int Compare(CharacterCardData d1, CharacterCardData d2)
	{
		int vb;
		// Character id first, so cards of one character group together.
		vb = CompareValue<int>(GetCharaId(d1), GetCharaId(d2));
		if(vb != 0) {
			return vb;
		}
		vb = CompareValue<int>(d1.RareBase, d2.RareBase);
		if(vb != 0) {
			return vb;
		}
		vb = CompareValue<long>(d1.Id, d2.Id);
		return vb;
	}
}


/// <summary>
/// 魅力度で並び替え
/// </summary>
public class CharacterColorCompare : CharacterBaseCompare
{
	/// <summary>見てる属性</summary>
	private int m_color_num;

	/// <summary>
	/// コンストラクタ
	/// </summary>
	public CharacterColorCompare(bool upper, int color_num) : base(upper)
	{
		m_color_num = color_num;
	}

	/// <summary>
	/// 比較
	/// </summary>
	public override int Compare(CharacterCardData d1, CharacterCardData d2)
	{
		int vb;
		// The key is m_color_num minus Charm passed through ss_u.Repeat with bounds 0 and 6, e.g.
		// color 3 and charm 1 give 2 before Repeat.
		int ch1 = ss_u.Repeat(m_color_num - d1.Charm, 0, 6);
		int ch2 = ss_u.Repeat(m_color_num - d2.Charm, 0, 6);
		vb = CompareValue<int>(ch1, ch2);
		if(vb != 0) {
			return vb;
		}
		vb = CompareValue<int>(GetCharaId(d1), GetCharaId(d2));
		if(vb != 0) {
			return vb;
		}
		vb = CompareValue<int>(d1.RareBase, d2.RareBase);
		if(vb != 0) {
			return vb;
		}
		vb = CompareValue<long>(d1.Id, d2.Id);
		return vb;
	}
}

/// <summary>
/// 友人度で並び替え
/// </summary>
public class CharacterFriendCompare : CharacterBaseCompare
{
	/// <summary>見てる属性</summary>
	private int m_friend_num;

	/// <summary>
	/// コンストラクタ
	/// </summary>
	public CharacterFriendCompare(bool upper, int fri) : base(upper)
	{
		m_friend_num = fri;
	}

	/// <summary>
	/// 比較
	/// </summary>
	public override int Compare(CharacterCardData d1, CharacterCardData d2)
	{
		int vb;

		// The key is the level of the friend entry whose PieceId equals m_friend_num; a card with
		// no such entry, or with null Friends, gets 0.
		int fl1 = 0;
		int fl2 = 0;
		if(d1.Friends != null) {
			for(int i = 0; i < d1.Friends.Length; i++) {
				var fr = d1.Friends[i];
				if(fr.PieceId == m_friend_num) {
					fl1 = fr.Level;
					break;
				}
			}
		}
		if(d2.Friends != null) {
			for(int i = 0; i < d2.Friends.Length; i++) {
				var fr = d2.Friends[i];
				if(fr.PieceId == m_friend_num) {
					fl2 = fr.Level;
					break;
				}
			}
		}
		vb = CompareValue<int>(fl1, fl2);
		if(vb != 0) {
			return vb;
		}
		vb = CompareValue<int>(GetCharaId(d1), GetCharaId(d2));
		if(vb != 0) {
			return vb;
		}
		vb = CompareValue<int>(d1.RareBase, d2.RareBase);
		if(vb != 0) {
			return vb;
		}
		vb = CompareValue<long>(d1.Id, d2.Id);
		return vb;
	}
}
