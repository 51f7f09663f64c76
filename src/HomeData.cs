/*
 * Builds the home screen's data: a deck of up to three characters with their lines, a list of
 * events to show as banners, and four menu entries with counts. When logged in, each list is
 * filled from the user's team, story progress and the downloaded master tables; when logged out,
 * fixed sample values are used. Other home components on the same GameObject read the public lists
 * and flags. HomeEvent.Init calls InitEvent, and HomeInputFlick.SetEnable reads IsCharaDeckOk and
 * CharaDeckMemberCnt, so these must be filled before they are read. Each call appends to the lists
 * rather than replacing them.
 */
using UnityEngine;
using System.Collections.Generic;

public class HomeData : MonoBehaviour
{
	#region Public メソッド

	public HomeData()
	{
	}

	public void MakeCharaDeck()
	{
		if (Logined.Instance.IsLogined == true)
		{// ログイン中

			// An empty first slot counts as a bad team: the method returns with IsCharaDeckOk
			// still false and CharaDeck empty, which later keeps flick input switched off.
			if (CharacterData.Instance.Team.Deck[ 0 ].Id == 0)
			{
				print("MakeCharaDeck() チーム情報が正しくありません");
				return;
			}
			IsCharaDeckOk = true;
			// Three blank entries are added first so the fill loop can index CharaDeck[i]
			// directly; a slot with no member keeps UId 0 and empty strings.
			for (int deck_number = 0; deck_number < CharaDeckMemberMax; deck_number++)
			{
				CharaDeckT info = new CharaDeckT();
				CharaDeck.Add(info);
			}
			for (int i = 0; i < CharaDeckMemberMax; i++)
			{
				CharacterTeamData team = CharacterData.Instance.Team;
				CharaDeck[i].UId = team.Deck[i].Id;
				// Only occupied slots are counted and looked up; an empty middle slot leaves a gap
				// in place rather than shifting later members forward.
				if (CharaDeck[i].UId != 0)
				{
					CharaDeckMemberCnt++;
					CharaDeck[i].CardId = team.Deck[i].CardId;
					net.ResponseMasterGetList Master = WebMasterData.Instance.Master;
					// All three master lists must be loaded; if any is missing, the entry keeps
					// just its UId and CardId, with no name, character id or lines.
					if (Master != null && Master.masterCard != null && Master.masterCharacter != null && Master.masterCharacterSerif != null)
					{// masterExist
						// Lookups chain from card to character to lines; a miss at any step logs
						// and leaves the later fields at their defaults.
						net.MasterCard card = Master.masterCard.Find(a => a.id == CharaDeck[i].CardId);
						if (card != null)
						{
							CharaDeck[i].CardInfo = card;
							CharaDeck[i].CharaId = card.character_id;
							net.MasterCharacter chara = Master.masterCharacter.Find(a => a.id == CharaDeck[i].CharaId);
							if (chara != null)
							{
								CharaDeck[i].Name    = chara.name;

								List<net.MasterCharacterSerif> serif_find = Master.masterCharacterSerif.FindAll(a => a.character_id == CharaDeck[i].CharaId);
								if (serif_find.Count > 0)
								{
									foreach (net.MasterCharacterSerif serif in serif_find)
									{
										// Only lines of type 1 are kept. If a character has lines
										// but none of type 1, Serif stays empty without a log,
										// because the log below fires only when the character has
										// no lines at all.
										if (serif.serif_type == 1)
										{
											CharaSerifT info = new CharaSerifT();
											info.Weight = serif.weight;
											info.Serif  = serif.message;
											CharaDeck[i].Serif.Add(info);
										}
									}
								}
								else
								{
									print("CharaDeck[" + i + " ].CardId=" + CharaDeck[i].CardId + ": character_id=" + CharaDeck[i].CharaId + ": MasterCharacterSerif No Find");
								}
							}
							else
							{
								print("CharaDeck[" + i + " ].CardId=" + CharaDeck[i].CardId + ": character_id=" + CharaDeck[i].CharaId + ": MasterCharacter No Find");
							}
						}
						else
						{
							print("CharaDeck[" + i + " ].CardId=" + CharaDeck[i].CardId + ": MasterCard No Find");
						}
					}
				}
			}
		}
		else
		{// ログインしてない
			// Logged out, three fixed members with fixed card ids and weighted lines are built, so
			// the home screen can be shown without master data.
			for ( int deck_number = 0; deck_number < CharaDeckMemberMax; deck_number++ )
			{
				CharaDeckT info = new CharaDeckT();
				switch ( deck_number )
				{
				case 0:
					info.UId	 = 103;
					info.CardId  = "cad_10_0001_0001";
					info.Name    = "らぁら";
					CharaSerifT serif_0_1 = new CharaSerifT();
					serif_0_1.Weight = 1;
					serif_0_1.Serif = "み～んな友達";
					info.Serif.Add( serif_0_1 );
					CharaSerifT serif_0_2 = new CharaSerifT();
					serif_0_2.Weight = 1;
					serif_0_2.Serif = "み～んなアイドル";
					info.Serif.Add( serif_0_2 );
					CharaSerifT serif_0_3 = new CharaSerifT();
					serif_0_3.Weight = 1;
					serif_0_3.Serif = "かしこま！";
					info.Serif.Add( serif_0_3 );
					break;
				case 1:
					info.UId	 = 217;
					info.CardId  = "cad_14_0002_0001";
					info.Name    = "みれぃ";
					CharaSerifT serif_1_1 = new CharaSerifT();
					serif_1_1.Weight = 4;
					serif_1_1.Serif = "ポップステップ\nゲッチュー";
					info.Serif.Add( serif_1_1 );
					CharaSerifT serif_1_2 = new CharaSerifT();
					serif_1_2.Weight = 4;
					serif_1_2.Serif = "みれぃぷり";
					info.Serif.Add( serif_1_2 );
					CharaSerifT serif_1_3 = new CharaSerifT();
					serif_1_3.Weight = 1;
					serif_1_3.Serif = "ぷりぷりのぷり";
					info.Serif.Add( serif_1_3 );
					break;
				case 2:
					info.UId	 = 105;
					info.CardId  = "cad_10_0003_0001";
					info.Name    = "そふぃ";
					CharaSerifT serif_2_1 = new CharaSerifT();
					serif_2_1.Weight = 1;
					serif_2_1.Serif = "今日は勝つ！";
					info.Serif.Add( serif_2_1 );
					CharaSerifT serif_2_2 = new CharaSerifT();
					serif_2_2.Weight = 4;
					serif_2_2.Serif = "良い子にしてたかしら？";
					info.Serif.Add( serif_2_2 );
					CharaSerifT serif_2_3 = new CharaSerifT();
					serif_2_3.Weight = 1;
					serif_2_3.Serif = "おふと～ん\nくらげさ～～ん";
					info.Serif.Add( serif_2_3 );
					CharaSerifT serif_2_4 = new CharaSerifT();
					serif_2_4.Weight = 5;
					serif_2_4.Serif = "ぷしゅ～";
					info.Serif.Add( serif_2_4 );
					break;
				}
				CharaDeck.Add( info );
			}
			IsCharaDeckOk = true;
			// Member Count
			for ( int i = 0; i < CharaDeckMemberMax; i++ )
			{
				// Every fixed entry has a nonzero UId, so this count always comes out at 3 here.
				if ( CharaDeck[i].UId != 0 )
				{
					CharaDeckMemberCnt++;
				}
			}
		}
	}

	/// <summary>
	/// Collects the events whose stages the user has unlocked and that are currently announced,
	/// open or closing, one entry per event. Logged out, nothing is added.
	/// </summary>
	public void InitEvent()
	{
		if (Logined.Instance.IsLogined == true)
		{// ログイン中
			net.ResponseMasterGetList Master = WebMasterData.Instance.Master;

			if (
				Master != null &&
				Master.masterStage != null &&
				Master.masterEvent != null
			)
			{
				// Walks the user's story progress; an entry with an empty stage id or a state of 0
				// is skipped.
				for (int i = 0; i < UserPrefs.Instance.User.StoryInfo.Count; ++i)
				{
					string stage_id = UserPrefs.Instance.User.StoryInfo[i].storyId;

					// ステージIdが有効か
					if (string.IsNullOrEmpty(stage_id) == false)
					{
						// ステージが解放されているか
						if (UserPrefs.Instance.User.StoryInfo[i].state != 0)
						{
							net.MasterStage stage = Master.masterStage.Find(a => a.id == stage_id);
							if (stage != null)
							{
								// 通常ステージ以外か
								if (stage.data_type != 0)
								{
									// イベントステージの開催状態判定
									HomeEvent.TimeRangeT time_range = HomeEvent.GetEventTimeRange(stage);
									// The stage overload returns NotEvent unless the stage is
									// category 3 with an event id found in the master events, so
									// most non-event stages drop out here as well.
									if (time_range != HomeEvent.TimeRangeT.NotEvent)
									{
										net.MasterEvent evt = Master.masterEvent.Find(a => a.id == stage.event_id);

										if (evt != null)
										{
											// Before and End are not added, so only events in
											// their announce, open or close window get a banner.
											switch (time_range)
											{
											case HomeEvent.TimeRangeT.Announce:
											case HomeEvent.TimeRangeT.Open:
											case HomeEvent.TimeRangeT.Close:
											{// 表示判定
												// イベントの重複登録はさせない
												int find_index = Event.FindIndex(a => a.Event.id == evt.id);
												// Several stages can point to one event; this check
												// keeps a single entry per event id.
												if (find_index == -1)
												{
													EventT info = new EventT();
													info.Event = evt;
													info.AnnounceAt = sspackage.DateTimeHelper.ConvertStringDateToUnixtime(evt.announce_at);
													Event.Add(info);
												}
												break;
											}
											}
										}
									}
								}
							}
							else
							{
								print("MasterStage: id=" + stage_id + " NotFind!");
							}
						}
					}
				}
			}
		}
		// Runs in both branches and sorts ascending by AnnounceAt, so the earliest-announced event
		// is shown first by the banner.
		Event.Sort((a, b) => (int)(a.AnnounceAt - b.AnnounceAt));
	}

	/// <summary>
	/// Adds four entries in a fixed order, so readers must pick them by position.
	/// </summary>
	public void MakeMenu()
	{
		if (Logined.Instance.IsLogined == true)
		{// ログイン中
			// The first two entries keep their defaults, IsNew false and Value 0; the third and
			// fourth carry the user's notice and present counts.
			MenuT menu_00 = new MenuT();
			Menu.Add( menu_00 );

			MenuT menu_01 = new MenuT();
			Menu.Add( menu_01 );

			MenuT menu_02 = new MenuT();
			menu_02.IsNew = false;
			menu_02.Value = UserPrefs.Instance.User.NoticeCount;
			Menu.Add( menu_02 );

			MenuT menu_03 = new MenuT();
			menu_03.IsNew = false;
			menu_03.Value = UserPrefs.Instance.User.PresentCount;
			Menu.Add( menu_03 );
		}
		else
		{// ログインしてない
			MenuT menu_00 = new MenuT();
			// ギャラリー
			Menu.Add( menu_00 );

			MenuT menu_01 = new MenuT();
			// お知らせ
			menu_01.IsNew = true;
			menu_01.Value = 8;
			Menu.Add( menu_01 );

			MenuT menu_02 = new MenuT();
			// プレゼント
			menu_02.IsNew = false;
			menu_02.Value = 49;
			Menu.Add( menu_02 );

			MenuT menu_03 = new MenuT();
			// フレリク
			menu_03.IsNew = true;
			menu_03.Value = 110;
			Menu.Add( menu_03 );
		}
	}

	#endregion

	/// <summary>
	/// Set true once a deck is built; stays false when the logged-in team check fails.
	/// </summary>
	public bool IsCharaDeckOk;
	/// <summary>
	/// Number of slots with a nonzero UId, from 0 to 3; HomeInputFlick allows flicks only when it
	/// is above 1.
	/// </summary>
	public int CharaDeckMemberCnt;
	private const int CharaDeckMemberMax = 3;
	public List <CharaDeckT> CharaDeck = new List<CharaDeckT>();
	/// <summary>
	/// Filled by InitEvent and sorted by AnnounceAt; HomeEvent picks the shown banner by its
	/// DspEvent index into this list.
	/// </summary>
	public List <EventT>     Event     = new List<EventT>();
	public List <MenuT>      Menu      = new List<MenuT>();

	public class CharaSerifT
	{
		/// <summary>
		/// Defaults to 1; the fixed sample lines use weights from 1 to 5.
		/// </summary>
		public int    Weight = 1;
		public string Serif  = string.Empty;
	}

	public class CharaDeckT
	{
		/// <summary>
		/// 0 marks an empty deck slot.
		/// </summary>
		public long           UId;
		public string         CardId   = string.Empty;
		public string         CharaId  = string.Empty;
		public string         Name     = string.Empty;
		public net.MasterCard CardInfo = new net.MasterCard();
		public List <CharaSerifT> Serif = new List<CharaSerifT>();
	}

	public class EventT
	{
		/// <summary>
		/// Unix time converted from the event's announce_at, used here only as the sort key.
		/// </summary>
		public long            AnnounceAt;
		public net.MasterEvent Event = new net.MasterEvent();
	}

	public class MenuT
	{
		public bool IsNew;
		public int  Value;		// IsNewがtrueのとき 近日OPEN  IsNewがfalseのとき 所持数
	}
}
