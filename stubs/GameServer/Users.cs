// Stand-in for the game's server: the players kept in memory and the rules that change them.
using System;
using System.Collections.Generic;
using drop;
using net;

namespace GameServer
{
	/// <summary>One side of a friendship: FriendDataDefine.StatusType and the shared like points.</summary>
	public class Friend
	{
		public int State;
		public int LikePoint;
	}

	/// <summary>A puzzle between story/puzzle_start and story/puzzle_result.</summary>
	public class Game
	{
		public string StoryId;
		public RewardInfo DoramaReward;
		public RewardInfo PerfectReward;
	}

	/// <summary>
	/// One player, or one of the sample players made at start.
	/// </summary>
	public class User
	{
		public long UserId;
		public long AccountId;
		public string Uuid = string.Empty;
		public string LoginId = string.Empty;
		public string SessionId = string.Empty;
		public string UserCode;
		public string Name;
		public string Comment = string.Empty;
		public string TitleId = "tit_0001";
		public int StepId;
		public int BoxSize = 50;
		public int BirthYear;
		public int BirthMonth;
		public int MainTeamId = 1;
		public string TutorialFlag = string.Empty;
		public ResourceInfo Resource;
		public List<CardInfo> Cards = new List<CardInfo>();
		public List<TeamInfo> Teams = new List<TeamInfo>();
		public List<ItemInfo> Items = new List<ItemInfo>();
		public List<StoryInfo> Stories = new List<StoryInfo>();
		public List<GalleryInfo> Galleries = new List<GalleryInfo>();
		public List<TitleInfo> Titles = new List<TitleInfo>();
		public List<PresentInfo> Presents = new List<PresentInfo>();
		public List<NoticeInfo> Notices = new List<NoticeInfo>();
		public List<string> CardHistory = new List<string>();
		public EventScoreInfo EventScore = new EventScoreInfo();
		public Dictionary<long, Friend> Friends = new Dictionary<long, Friend>();
		public Dictionary<string, Game> Games = new Dictionary<string, Game>();
		public string InheritCode = string.Empty;
		public long InheritExpire;
		public int LoginCount;
		public long BonusDay = -1;
		public long LoginAt;
	}

	public partial class Server
	{
		private static readonly string[] STARTER_CARDS = {
			"cad_01_0001_0001", "cad_04_0002_0001", "cad_07_0003_0001", "cad_01_0001_0001",
			"cad_01_0004_0001", "cad_01_0005_0001", "cad_01_0100_0001", "cad_01_0100_0001",
		};

		private readonly List<User> m_users = new List<User>();
		private readonly List<User> m_samples = new List<User>();
		private readonly Random m_random = new Random();
		private long m_next_user_id = 1;
		private long m_next_uid = 1;
		private long m_next_present_id = 1;

		//----------------------------------------------------------------------
		// players
		//----------------------------------------------------------------------
		/// <summary>
		/// A new player: starter cards in team 1, the first stage of each episode 1 open, welcome
		/// presents, the news, and friends in every state with the sample players.
		/// </summary>
		private User CreateUser(string name)
		{
			long now = Now;
			User u = new User();
			u.UserId = m_next_user_id++;
			u.AccountId = 800000 + u.UserId;
			u.UserCode = (100000000000L + u.UserId * 7919L).ToString();
			u.Name = name;
			u.LoginAt = now;
			u.Resource = new ResourceInfo(1, 0, 0, 300, 5000, 0, now);
			u.Resource.stamina = StaminaMax(u);
			foreach (string id in STARTER_CARDS)
			{
				AddCard(u, id, 1);
			}
			for (int i = 1; i <= 5; i++)
			{
				List<long> members = (i == 1) ? u.Cards.GetRange(0, 3).ConvertAll(a => a.uid) : new List<long>();
				u.Teams.Add(new TeamInfo(i, string.Empty, members));
			}
			u.Titles.Add(new TitleInfo("tit_0001", 1));
			foreach (MasterStage stage in m_master.List.masterStage)
			{
				if (stage.episode_id == 1 && stage.section_id == 1)
				{
					u.Stories.Add(new StoryInfo(stage.id, 1));
				}
			}
			foreach (MasterGallery gallery in m_master.List.masterGallery)
			{
				int parts = m_master.List.masterGalleryParts.FindAll(a => a.gallery_id == gallery.id).Count;
				u.Galleries.Add(new GalleryInfo(gallery.id, 0, new List<int>(), new List<int>(new int[parts])));
			}
			AddPresent(u, 1, "itm_agepo", 1000, "Welcome", "A start-up gift of cheer coins.");
			AddPresent(u, 1, "itm_freejewel", 50, "Welcome", "A start-up gift of stones.");
			AddPresent(u, 3, "cad_04_0004_0001", 1, "Welcome", "A new member for your team.");
			foreach (MasterBanner banner in m_master.List.masterBanner)
			{
				if (banner.id.StartsWith("bnr_news"))
				{
					int n = u.Notices.Count;
					u.Notices.Add(new NoticeInfo { noticeId = n + 1, bannerId = banner.id, displayDate = now - n * 86400L });
				}
			}
			int[,] states = { { 3, 3 }, { 2, 1 }, { 1, 2 }, { 0, 0 }, { 0, 0 } };
			for (int i = 0; i < m_samples.Count && i < states.GetLength(0); i++)
			{
				Link(u, m_samples[i], states[i, 0], states[i, 1], (i == 0) ? 120 : 0);
			}
			m_users.Add(u);
			return u;
		}

		private void CreateSampleUsers()
		{
			string[] names = { "Hikari", "Kaede", "Mio", "Nana", "Rin" };
			string[] leaders = { "cad_07_0001_0001", "cad_04_0002_0001", "cad_07_0003_0001", "cad_04_0004_0001", "cad_13_0002_0001" };
			for (int i = 0; i < names.Length; i++)
			{
				User u = CreateUser(names[i]);
				u.Teams[0].memberUids[0] = AddCard(u, leaders[i], 10).uid;
				u.Comment = "Let's play together!";
				u.Resource.rank = 5 + i * 5;
				u.LoginAt = Now - (i + 1) * 3600L;
				m_samples.Add(u);
			}
		}

		private static string NewSession()
		{
			return Guid.NewGuid().ToString("N");
		}

		//----------------------------------------------------------------------
		// profiles
		//----------------------------------------------------------------------
		private static ProfileInfo Profile(User u)
		{
			return new ProfileInfo { userCode = u.UserCode, name = u.Name, titleId = u.TitleId, stepId = u.StepId, boxSize = u.BoxSize };
		}

		private static int FriendState(User u, User other)
		{
			return u.Friends.TryGetValue(other.UserId, out Friend f) ? f.State : 0;
		}

		/// <summary>Another player as u sees them.</summary>
		private static OtherProfileInfo Other(User u, User other)
		{
			Friend f;
			u.Friends.TryGetValue(other.UserId, out f);
			TeamInfo team = other.Teams.Find(a => a.teamId == other.MainTeamId);
			CardInfo leader = (team != null && team.memberUids.Count > 0) ? other.Cards.Find(a => a.uid == team.memberUids[0]) : null;
			return new OtherProfileInfo
			{
				userId = other.UserId,
				name = other.Name,
				comment = other.Comment,
				friendState = (f != null) ? f.State : 0,
				rank = other.Resource.rank,
				likePoint = (f != null) ? f.LikePoint : 0,
				leaderCardId = (leader != null) ? leader.cardId : string.Empty,
				titleId = other.TitleId,
				loginAt = other.LoginAt,
			};
		}

		private static void Link(User a, User b, int state_a, int state_b, int like)
		{
			a.Friends[b.UserId] = new Friend { State = state_a, LikePoint = like };
			b.Friends[a.UserId] = new Friend { State = state_b, LikePoint = like };
		}

		/// <summary>The sample players with no tie to u.</summary>
		private List<OtherProfileInfo> Recommend(User u)
		{
			List<OtherProfileInfo> list = new List<OtherProfileInfo>();
			foreach (User other in m_samples)
			{
				if (other != u && FriendState(u, other) == 0)
				{
					list.Add(Other(u, other));
				}
			}
			return list;
		}

		//----------------------------------------------------------------------
		// resources
		//----------------------------------------------------------------------
		private int StaminaMax(User u)
		{
			MasterUserRank rank = m_master.Rank(u.Resource.rank);
			return (rank != null) ? rank.stamina : 0;
		}

		/// <summary>
		/// Adds the stamina regained since staminaRecoverAt, one point per stamina_recover_second, and
		/// moves staminaRecoverAt on by the time used, as StaminaAutoRecovery counts it.
		/// </summary>
		private void Recover(User u)
		{
			ResourceInfo r = u.Resource;
			int max = StaminaMax(u);
			int second = m_master.Config("stamina_recover_second", 300);
			int add = (int)((Now - r.staminaRecoverAt) / second);
			if (r.stamina + add >= max)
			{
				r.stamina = Math.Max(r.stamina, max);
				r.staminaRecoverAt = Now;
			}
			else
			{
				r.stamina += add;
				r.staminaRecoverAt += (long)add * second;
			}
		}

		/// <summary>Free stones go first.</summary>
		private static void PayStones(User u, int cost)
		{
			ResourceInfo r = u.Resource;
			if (r.freeJewel + r.payJewel < cost)
			{
				throw new ApiError(SystemErrorCode.ITEM_NUM_SHORT, "Not enough stones.");
			}
			int free = Math.Min(cost, r.freeJewel);
			r.freeJewel -= free;
			r.payJewel -= cost - free;
		}

		private static void PayCoins(User u, int cost, int code)
		{
			if (u.Resource.ageageCoin < cost)
			{
				throw new ApiError(code, "Not enough cheer coins.");
			}
			u.Resource.ageageCoin -= cost;
		}

		/// <summary>
		/// Hands over a present, reward or bonus: itemType 3 is a card, anything else an item (coins and
		/// stones go to the resources). New cards are added to cards.
		/// </summary>
		private void Give(User u, int item_type, string item_id, int count, List<CardInfo> cards)
		{
			if (item_type == 3)
			{
				for (int i = 0; i < count; i++)
				{
					cards.Add(AddCard(u, item_id, 1));
				}
				return;
			}
			ResourceInfo r = u.Resource;
			switch (item_id)
			{
				case "itm_agepo":
					r.ageageCoin += count;
					break;
				case "itm_jewel":
				case "itm_freejewel":
					r.freeJewel += count;
					break;
				case "itm_payjewel":
					r.payJewel += count;
					break;
				default:
					ItemInfo item = u.Items.Find(a => a.itemId == item_id);
					if (item == null)
					{
						item = new ItemInfo(item_id, 0);
						u.Items.Add(item);
					}
					item.count += count;
					break;
			}
		}

		private PresentInfo AddPresent(User u, int item_type, string item_id, int count, string title, string message)
		{
			PresentInfo present = new PresentInfo
			{
				presentId = m_next_present_id++,
				itemType = item_type,
				itemId = item_id,
				count = count,
				title = title,
				message = message,
				receiveTime = Now,
			};
			u.Presents.Add(present);
			return present;
		}

		/// <summary>Adds the user exp and raises the rank while it covers the rank's exp; a new rank refills stamina.</summary>
		private void AddExp(User u, int exp)
		{
			ResourceInfo r = u.Resource;
			r.exp += exp;
			MasterUserRank rank = m_master.Rank(r.rank);
			while (rank != null && m_master.Rank(r.rank + 1) != null && r.exp >= rank.exp)
			{
				r.exp -= rank.exp;
				r.rank++;
				rank = m_master.Rank(r.rank);
				r.stamina = Math.Max(r.stamina, rank.stamina);
				r.staminaRecoverAt = Now;
			}
		}

		//----------------------------------------------------------------------
		// cards
		//----------------------------------------------------------------------
		private CardInfo AddCard(User u, string card_id, int level)
		{
			CardInfo card = new CardInfo(m_next_uid++, card_id, Math.Max(level, 1), 0, 1, 0, u.CardHistory.Contains(card_id) ? 0 : 1);
			if (!u.CardHistory.Contains(card_id))
			{
				u.CardHistory.Add(card_id);
			}
			u.Cards.Add(card);
			return card;
		}

		private static CardInfo FindCard(User u, long uid)
		{
			CardInfo card = u.Cards.Find(a => a.uid == uid);
			if (card == null)
			{
				throw new ApiError(SystemErrorCode.CARD_NOT_FOUND, "The card was not found.");
			}
			return card;
		}

		/// <summary>Removes the cards, also from the teams, and returns their uids.</summary>
		private static List<long> RemoveCards(User u, List<CardInfo> cards)
		{
			List<long> uids = cards.ConvertAll(a => a.uid);
			u.Cards.RemoveAll(a => uids.Contains(a.uid));
			foreach (TeamInfo team in u.Teams)
			{
				team.memberUids.RemoveAll(a => uids.Contains(a));
			}
			return uids;
		}

		/// <summary>Grade 1 (N) to 5 (PPR) of a master rarity, as CharacterCardData.SetRarity counts it.</summary>
		private static int Grade(int rarity)
		{
			return (rarity - 1) / (CharacterCardData.RARE_PLUS_MAX + 1) + 1;
		}
	}
}
