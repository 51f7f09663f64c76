// Stand-in for the game's server: the 40 paths of net.WebAPI, answered from the request and the players' state.
using System;
using System.Collections.Generic;
using System.Linq;
using drop;
using net;

namespace GameServer
{
	public partial class Server
	{
		private const string INHERIT_CHARS = "abcdefghjkmnpqrstuvwxyz23456789";

		private bool m_paid_next;

		private void RegisterApi()
		{
			Api<RequestAccountBoot, ResponseAccountBoot>("account/boot", AccountBoot, false);
			Api<RequestAccountCreate, ResponseAccountCreate>("account/create", AccountCreate, false);
			Api<RequestAccountLogin, ResponseAccountLogin>("account/login", AccountLogin, false);
			Api<RequestAccountInherit, ResponseAccountInherit>("account/inherit", AccountInherit, false);
			Api<RequestDebugUserLogin, ResponseDebugUserLogin>("debug/user/login", DebugUserLogin, false);
			Api<RequestMasterGetList, ResponseMasterGetList>("master/get_list", (req, u) => m_master.List, false);
			Api<RequestUserProfile, ResponseUserProfile>("user/profile", UserProfile);
			Api<RequestUserHome, ResponseUserHome>("user/home", UserHome);
			Api<RequestUserModifyName, ResponseUserModifyName>("user/modify_name", UserModifyName);
			Api<RequestUserModifyComment, ResponseUserModifyComment>("user/modify_comment", UserModifyComment);
			Api<RequestUserModifyBirthday, ResponseUserModifyBirthday>("user/modify_birthday", UserModifyBirthday);
			Api<RequestUserModifyStep, ResponseUserModifyStep>("user/modify_step", UserModifyStep);
			Api<RequestUserRegisterInherit, ResponseUserRegisterInherit>("user/register_inherit", UserRegisterInherit);
			Api<RequestUserRegisterNoticeState, ResponseUserRegisterNoticeState>("user/register_notice_state", UserRegisterNoticeState);
			Api<RequestCardModifyTeam, ResponseCardModifyTeam>("card/modify_team", CardModifyTeam);
			Api<RequestCardFavorite, ResponseCardFavorite>("card/favorite", (req, u) => new ResponseCardFavorite(SetFavorite(u, req.cardUid, 1)));
			Api<RequestCardUnfavorite, ResponseCardUnfavorite>("card/unfavorite", (req, u) => new ResponseCardUnfavorite(SetFavorite(u, req.cardUid, 0)));
			Api<RequestCardModifyFavorites, ResponseCardModifyFavorites>("card/modify_favorites", (req, u) => new ResponseCardModifyFavorites(SetFavorites(u, req.favoriteUids, req.unfavoriteUids)));
			Api<RequestCardComposite, ResponseCardComposite>("card/composite", CardComposite);
			Api<RequestCardEvolution, ResponseCardEvolution>("card/evolution", CardEvolution);
			Api<RequestCardSell, ResponseCardSell>("card/sell", CardSell);
			Api<RequestShopGacha, ResponseShopGacha>("shop/gacha", ShopGacha);
			Api<RequestShopExpandBox, ResponseShopExpandBox>("shop/expand_box", ShopExpandBox);
			Api<RequestShopRecoverStamina, ResponseShopRecoverStamina>("shop/recover_stamina", ShopRecoverStamina);
			Api<RequestShopPurchase, ResponseShopPurchase>("shop/purchase", ShopPurchase);
			Api<RequestPresentGetList, ResponsePresentGetList>("present/get_list", (req, u) => new ResponsePresentGetList(u.Presents.OrderByDescending(a => a.presentId).ToList()));
			Api<RequestPresentReceive, ResponsePresentReceive>("present/receive", PresentReceive);
			Api<RequestGalleryReceive, ResponseGalleryReceive>("gallery/receive", GalleryReceive);
			Api<RequestGalleryReceiveReward, ResponseGalleryReceiveReward>("gallery/receive_reward", GalleryReceiveReward);
			Api<RequestFriendGetList, ResponseFriendGetList>("friend/get_list", FriendGetList);
			Api<RequestFriendRequest, ResponseFriendRequest>("friend/request", (req, u) => new ResponseFriendRequest(1, MoveFriend(u, req.targetUserId, 0, 1, 2)));
			Api<RequestFriendAccept, ResponseFriendAccept>("friend/accept", (req, u) => new ResponseFriendAccept(1, MoveFriend(u, req.targetUserId, 2, 3, 3)));
			Api<RequestFriendReject, ResponseFriendReject>("friend/reject", (req, u) => new ResponseFriendReject(1, MoveFriend(u, req.targetUserId, 2, 0, 0)));
			Api<RequestFriendCancel, ResponseFriendCancel>("friend/cancel", (req, u) => new ResponseFriendCancel(1, MoveFriend(u, req.targetUserId, 1, 0, 0)));
			Api<RequestFriendDisolve, ResponseFriendDisolve>("friend/disolve", (req, u) => new ResponseFriendDisolve(1, MoveFriend(u, req.targetUserId, 3, 0, 0)));
			Api<RequestFriendLike, ResponseFriendLike>("friend/like", FriendLike);
			Api<RequestFriendSearch, ResponseFriendSearch>("friend/search", FriendSearch);
			Api<RequestStoryPuzzleStart, ResponseStoryPuzzleStart>("story/puzzle_start", StoryPuzzleStart);
			Api<RequestStoryPuzzleResult, ResponseStoryPuzzleResult>("story/puzzle_result", StoryPuzzleResult);
			Api<RequestReportCrashLog, ResponseReportCrashLog>("report/crash_log", ReportCrashLog);
		}

		//----------------------------------------------------------------------
		// account
		//----------------------------------------------------------------------
		private ResponseAccountBoot AccountBoot(RequestAccountBoot req, User none)
		{
			return new ResponseAccountBoot(1, 1, "stand-in", "2016-01-01 00:00:00", 0, string.Empty);
		}

		private ResponseAccountCreate AccountCreate(RequestAccountCreate req, User none)
		{
			m_users.ForEach(a => { if (a.Uuid == req.uuid) { a.Uuid = string.Empty; } });
			User u = CreateUser(string.IsNullOrEmpty(req.name) ? "Player" : req.name);
			u.Uuid = req.uuid;
			Login(u);
			return new ResponseAccountCreate(1, u.AccountId, u.UserId) { sessionId = u.SessionId };
		}

		private ResponseAccountLogin AccountLogin(RequestAccountLogin req, User none)
		{
			User u = string.IsNullOrEmpty(req.uuid) ? null : m_users.Find(a => a.Uuid == req.uuid);
			if (u == null)
			{
				throw new ApiError(SystemErrorCode.NOT_EXISTS_USER_ID, "The account was not found.");
			}
			if (u.AccountId != req.accountId)
			{
				throw new ApiError(SystemErrorCode.LOGIN_FAILED, "The login failed.");
			}
			Login(u);
			return new ResponseAccountLogin(u.UserId, 0, u.UserCode) { sessionId = u.SessionId };
		}

		/// <summary>The account moves to the new uuid; an expired code gives state 2.</summary>
		private ResponseAccountInherit AccountInherit(RequestAccountInherit req, User none)
		{
			string code = (req.inheritCode ?? string.Empty).Trim();
			User u = m_users.Find(a => a.InheritCode != string.Empty && string.Equals(a.InheritCode, code, StringComparison.OrdinalIgnoreCase));
			if (u == null)
			{
				throw new ApiError(SystemErrorCode.NOT_EXISTS_INHERIT_CODE, "The transfer code does not exist.");
			}
			if (u.InheritExpire < Now)
			{
				return new ResponseAccountInherit(2, 0, 0);
			}
			u.Uuid = req.uuid;
			u.InheritCode = string.Empty;
			Login(u);
			return new ResponseAccountInherit(1, u.AccountId, u.UserId) { sessionId = u.SessionId };
		}

		/// <summary>A login id seen for the first time makes its player.</summary>
		private ResponseDebugUserLogin DebugUserLogin(RequestDebugUserLogin req, User none)
		{
			User u = string.IsNullOrEmpty(req.loginId) ? null : m_users.Find(a => a.LoginId == req.loginId);
			if (u == null)
			{
				u = CreateUser(string.IsNullOrEmpty(req.loginId) ? "Player" : req.loginId);
				u.LoginId = req.loginId ?? string.Empty;
			}
			Login(u);
			return new ResponseDebugUserLogin(u.UserId, 0, u.UserCode) { sessionId = u.SessionId };
		}

		private static void Login(User u)
		{
			u.SessionId = NewSession();
			u.LoginAt = Now;
		}

		//----------------------------------------------------------------------
		// user
		//----------------------------------------------------------------------
		private ResponseUserProfile UserProfile(RequestUserProfile req, User u)
		{
			return new ResponseUserProfile(u.MainTeamId, u.TutorialFlag, Profile(u), u.Resource, u.Items, u.Cards, u.Teams,
				u.Stories, u.Galleries, u.Titles, u.EventScore, new EventScoreInfo(), u.CardHistory, Recommend(u));
		}

		/// <summary>
		/// The first call of a day (JST) counts a login and sends that day's bonus to the present box.
		/// </summary>
		private ResponseUserHome UserHome(RequestUserHome req, User u)
		{
			List<LoginBonusInfo> bonus = new List<LoginBonusInfo>();
			long day = (Now + 9 * 3600) / 86400;
			if (u.BonusDay != day)
			{
				u.BonusDay = day;
				u.LoginCount++;
				foreach (MasterLoginBonus lb in m_master.List.masterLoginBonus.FindAll(a => a.data_type == 1))
				{
					MasterLoginBonusReward reward = m_master.List.masterLoginBonusReward.Find(a => a.login_bonus_id == lb.id && a.count == (u.LoginCount - 1) % 7 + 1);
					if (reward != null)
					{
						AddPresent(u, reward.item_type, reward.item_id, reward.item_count, "Login bonus", "Day " + u.LoginCount + " login bonus.");
						bonus.Add(new LoginBonusInfo(lb.id, u.LoginCount, reward.item_type, reward.item_id, reward.item_count));
					}
				}
			}
			int unread = u.Notices.Count(a => a.isRead == 0);
			int received = u.Friends.Values.Count(a => a.State == 2);
			return new ResponseUserHome(bonus, u.Presents.Count, unread, received, u.Notices, u.Stories);
		}

		private ResponseUserModifyName UserModifyName(RequestUserModifyName req, User u)
		{
			u.Name = req.name;
			return new ResponseUserModifyName(1, Profile(u));
		}

		private ResponseUserModifyComment UserModifyComment(RequestUserModifyComment req, User u)
		{
			u.Comment = req.comment;
			return new ResponseUserModifyComment(1, Profile(u));
		}

		private ResponseUserModifyBirthday UserModifyBirthday(RequestUserModifyBirthday req, User u)
		{
			u.BirthYear = req.birthYear;
			u.BirthMonth = req.birthMonth;
			return new ResponseUserModifyBirthday(Profile(u));
		}

		/// <summary>initCardSetId, when it names a card, adds that card.</summary>
		private ResponseUserModifyStep UserModifyStep(RequestUserModifyStep req, User u)
		{
			u.StepId = req.stepId;
			if (!string.IsNullOrEmpty(req.initCardSetId) && m_master.Card(req.initCardSetId) != null)
			{
				AddCard(u, req.initCardSetId, 1);
			}
			return new ResponseUserModifyStep(u.TutorialFlag, Profile(u), u.Cards, u.Teams);
		}

		private ResponseUserRegisterInherit UserRegisterInherit(RequestUserRegisterInherit req, User u)
		{
			char[] code = new char[10];
			for (int i = 0; i < code.Length; i++)
			{
				code[i] = INHERIT_CHARS[m_random.Next(INHERIT_CHARS.Length)];
			}
			u.InheritCode = new string(code);
			u.InheritExpire = Now + 30 * 86400L;
			return new ResponseUserRegisterInherit(u.InheritCode, u.InheritExpire);
		}

		private ResponseUserRegisterNoticeState UserRegisterNoticeState(RequestUserRegisterNoticeState req, User u)
		{
			foreach (NoticeInfo notice in u.Notices)
			{
				if (req.noticeIds.Contains(notice.noticeId))
				{
					notice.isRead = 1;
				}
			}
			return new ResponseUserRegisterNoticeState(u.Notices.Count(a => a.isRead == 0));
		}

		//----------------------------------------------------------------------
		// card
		//----------------------------------------------------------------------
		private ResponseCardModifyTeam CardModifyTeam(RequestCardModifyTeam req, User u)
		{
			foreach (TeamInfo team in req.teams)
			{
				int index = u.Teams.FindIndex(a => a.teamId == team.teamId);
				if (index < 0 || team.memberUids.Exists(uid => uid != 0 && !u.Cards.Exists(a => a.uid == uid)))
				{
					throw new ApiError(SystemErrorCode.TEAM_CHARACTER_WRONG, "The team holds a card you do not own.");
				}
				u.Teams[index] = new TeamInfo(team.teamId, team.name, team.memberUids);
			}
			if (req.mainTeamId >= 1 && req.mainTeamId <= u.Teams.Count)
			{
				u.MainTeamId = req.mainTeamId;
			}
			SetFavorites(u, req.favoriteUids, req.unfavoriteUids);
			return new ResponseCardModifyTeam(u.MainTeamId, u.Teams, u.Cards);
		}

		private static CardInfo SetFavorite(User u, long uid, int favorite)
		{
			CardInfo card = FindCard(u, uid);
			card.favorite = favorite;
			return card;
		}

		private static List<CardInfo> SetFavorites(User u, List<long> on, List<long> off)
		{
			List<CardInfo> cards = on.ConvertAll(uid => SetFavorite(u, uid, 1));
			cards.AddRange(off.ConvertAll(uid => SetFavorite(u, uid, 0)));
			return cards;
		}

		/// <summary>
		/// Lesson, as the lesson screen reckons it: each material gives level x lesson exp, more for
		/// the same character and the same charm, times the success (1 to 3); same-character
		/// materials add their luck. Costs the card's level x lesson_cost_rate per material.
		/// </summary>
		private ResponseCardComposite CardComposite(RequestCardComposite req, User u)
		{
			CardInfo card = FindCard(u, req.cardUid);
			List<CardInfo> materials = req.materialUids.ConvertAll(uid => FindCard(u, uid));
			if (materials.Count == 0 || materials.Contains(card))
			{
				throw new ApiError(SystemErrorCode.COMBINE_MATERIAL_ONLY_ERROR, "Choose other cards as lesson partners.");
			}
			PayCoins(u, materials.Count * card.level * m_master.Config("lesson_cost_rate", 100), SystemErrorCode.AGEPO_NOT_ENOUGHED);

			MasterCard master = m_master.Card(card.cardId);
			float same = m_master.Config("lesson_same_bonus", 150) / 100f;
			float charm = m_master.Config("lesson_charm_bonus", 150) / 100f;
			int exp = 0;
			int luck = 0;
			foreach (CardInfo material in materials)
			{
				MasterCard mm = m_master.Card(material.cardId);
				MasterRarity mr = m_master.Rarity(material.cardId);
				int add = material.level * (mm.card_type == 2 ? mr.sp_exp : mr.base_exp);
				if (CharacterCardData.GetCharaId(mm.id) == CharacterCardData.GetCharaId(master.id))
				{
					add = (int)(add * same);
					luck += material.luckPoint;
				}
				if (mm.charm == master.charm)
				{
					add = (int)(add * charm);
				}
				exp += add;
			}
			int roll = m_random.Next(10);
			int state = (roll < 7) ? 1 : (roll < 9) ? 2 : 3;
			card.luckPoint = Math.Min(card.luckPoint + luck, m_master.Rarity(card.cardId).max_luck_point);
			LevelUp(card, CharacterCardData.GetLessonExpSuccess(exp, state));
			return new ResponseCardComposite(u.Resource, state, card, RemoveCards(u, materials));
		}

		private void LevelUp(CardInfo card, int exp)
		{
			int max = m_master.Rarity(card.cardId).max_level;
			int grade = Grade(m_master.Card(card.cardId).rarity);
			card.exp += exp;
			while (card.level < max)
			{
				int need = m_master.NeedExp(grade, card.level + 1);
				if (need <= 0 || card.exp < need)
				{
					break;
				}
				card.exp -= need;
				card.level++;
			}
			if (card.level >= max)
			{
				card.exp = 0;
			}
		}

		/// <summary>
		/// A card at its max level becomes its evolution card (level 1, same uid and luck), taking the
		/// materials of its masterEvolution row; costs evolution_cost_rate x 1000 coins a material.
		/// </summary>
		private ResponseCardEvolution CardEvolution(RequestCardEvolution req, User u)
		{
			CardInfo card = FindCard(u, req.cardUid);
			MasterEvolution evolution = m_master.List.masterEvolution.Find(a => a.card_id == card.cardId);
			if (evolution == null)
			{
				throw new ApiError(SystemErrorCode.CARD_ALREADY_EVOLUTION, "This card cannot evolve any further.");
			}
			MasterRarity rarity = m_master.Rarity(card.cardId);
			if (card.level < rarity.max_level)
			{
				throw new ApiError(SystemErrorCode.EVOL_CARD_NOT_MAX_LEVEL, "The card is not at its max level.");
			}
			List<string> need = new List<string> { evolution.item1_id, evolution.item2_id, evolution.item3_id, evolution.item4_id, evolution.item5_id };
			need.RemoveAll(string.IsNullOrEmpty);
			List<CardInfo> materials = req.materialUids.ConvertAll(uid => FindCard(u, uid));
			if (materials.Contains(card) || !need.OrderBy(a => a).SequenceEqual(materials.Select(a => a.cardId).OrderBy(a => a)))
			{
				throw new ApiError(SystemErrorCode.EVOL_MATERIAL_ERROR, "The materials do not match.");
			}
			PayCoins(u, (int)(rarity.evolution_cost_rate * 1000) * need.Count, SystemErrorCode.AGEPO_NOT_ENOUGHED);
			List<long> lost = RemoveCards(u, materials);
			card.cardId = evolution.evolution_card_id;
			card.level = 1;
			card.exp = 0;
			card.isNew = u.CardHistory.Contains(card.cardId) ? 0 : 1;
			if (card.isNew == 1)
			{
				u.CardHistory.Add(card.cardId);
			}
			return new ResponseCardEvolution(u.Resource, card, lost);
		}

		private ResponseCardSell CardSell(RequestCardSell req, User u)
		{
			List<CardInfo> cards = req.cardUids.ConvertAll(uid => FindCard(u, uid));
			u.Resource.ageageCoin += cards.Sum(a => m_master.Rarity(a.cardId).price);
			return new ResponseCardSell(u.Resource, RemoveCards(u, cards));
		}

		//----------------------------------------------------------------------
		// shop
		//----------------------------------------------------------------------
		/// <summary>
		/// Draws the gacha's draw_count cards from its lottery by weight; at least fixed_count of them
		/// are of fixed_rarity or above. Stone gachas spend free stones first, coin gachas coins.
		/// </summary>
		private ResponseShopGacha ShopGacha(RequestShopGacha req, User u)
		{
			MasterGacha gacha = m_master.List.masterGacha.Find(a => a.id == req.gachaId && a.data_type == 1);
			if (gacha == null)
			{
				throw new ApiError(SystemErrorCode.GACHA_NOT_EXIST, "This gacha is not available.");
			}
			if (u.Cards.Count > u.BoxSize)
			{
				throw new ApiError(SystemErrorCode.CARD_LIMIT_COUNT, "The card box is full.");
			}
			if (gacha.cost_item_id == "itm_agepo")
			{
				PayCoins(u, gacha.cost_count, SystemErrorCode.ITEM_NUM_SHORT);
			}
			else
			{
				PayStones(u, gacha.cost_count);
			}
			List<MasterGachaLottery> rows = m_master.Lottery.FindAll(a => a.lottery_id == gacha.lottery_id && a.data_type == 1);
			List<MasterGachaLottery> high = rows.FindAll(a => m_master.Card(a.item_id).rarity >= gacha.fixed_rarity);
			List<MasterGachaLottery> drawn = new List<MasterGachaLottery>();
			for (int i = 0; i < gacha.draw_count; i++)
			{
				drawn.Add(Draw(rows));
			}
			int have = drawn.Count(a => m_master.Card(a.item_id).rarity >= gacha.fixed_rarity);
			for (int i = drawn.Count - 1; i >= 0 && have < gacha.fixed_count && high.Count > 0; i--)
			{
				if (m_master.Card(drawn[i].item_id).rarity < gacha.fixed_rarity)
				{
					drawn[i] = Draw(high);
					have++;
				}
			}
			return new ResponseShopGacha(u.Resource, drawn.ConvertAll(a => AddCard(u, a.item_id, a.level)));
		}

		private MasterGachaLottery Draw(List<MasterGachaLottery> rows)
		{
			int roll = m_random.Next(rows.Sum(a => a.lottery_weight));
			foreach (MasterGachaLottery row in rows)
			{
				roll -= row.lottery_weight;
				if (roll < 0)
				{
					return row;
				}
			}
			return rows[rows.Count - 1];
		}

		private ResponseShopExpandBox ShopExpandBox(RequestShopExpandBox req, User u)
		{
			int max = m_master.Config("box_size_max", 200);
			if (u.BoxSize >= max)
			{
				throw new ApiError(SystemErrorCode.BOX_LIMIT_COUNT, "The card box cannot grow any more.");
			}
			PayStones(u, m_master.Config("box_price", 50));
			u.BoxSize = Math.Min(u.BoxSize + m_master.Config("box_expand_count", 5), max);
			return new ResponseShopExpandBox(Profile(u), u.Resource);
		}

		private ResponseShopRecoverStamina ShopRecoverStamina(RequestShopRecoverStamina req, User u)
		{
			int max = StaminaMax(u);
			if (u.Resource.stamina >= max)
			{
				throw new ApiError(SystemErrorCode.STAMINA_IS_MAX, "Stamina is already full.");
			}
			PayStones(u, m_master.Config("stamina_recovery", 50));
			u.Resource.stamina = max;
			u.Resource.staminaRecoverAt = Now;
			return new ResponseShopRecoverStamina(u.Resource);
		}

		/// <summary>For tests only: the next shop/purchase is taken as paid, as SoomlaStore.PayNextPurchaseForTest does on the client.</summary>
		public void PayNextPurchaseForTest()
		{
			lock (m_lock)
			{
				m_paid_next = true;
			}
		}

		/// <summary>Credits the product's stones if a test has marked the purchase paid, else refuses it as unpaid; the receipt and signature are not checked.</summary>
		private ResponseShopPurchase ShopPurchase(RequestShopPurchase req, User u)
		{
			MasterPurchase product = m_master.List.masterPurchase.Find(a => a.product_id == req.productId);
			if (product == null)
			{
				throw new ApiError(SystemErrorCode.UNKNOWN_ITEM, "Unknown product.");
			}
			if (!m_paid_next)
			{
				throw new ApiError(SystemErrorCode.SHOP_INVALID_RECEIPT, "The purchase has not been paid.");
			}
			m_paid_next = false;
			u.Resource.payJewel += product.pay_num;
			u.Resource.freeJewel += product.free_num;
			return new ResponseShopPurchase(u.Resource);
		}

		//----------------------------------------------------------------------
		// present / gallery
		//----------------------------------------------------------------------
		private ResponsePresentReceive PresentReceive(RequestPresentReceive req, User u)
		{
			List<long> received = new List<long>();
			List<CardInfo> cards = new List<CardInfo>();
			foreach (long id in req.presentIds)
			{
				PresentInfo present = u.Presents.Find(a => a.presentId == id);
				if (present != null)
				{
					Give(u, present.itemType, present.itemId, present.count, cards);
					u.Presents.Remove(present);
					received.Add(id);
				}
			}
			return new ResponsePresentReceive(received, u.Resource, u.Items, cards);
		}

		private static GalleryInfo FindGallery(User u, string id)
		{
			GalleryInfo gallery = u.Galleries.Find(a => a.galleryId == id);
			if (gallery == null)
			{
				throw new ApiError(SystemErrorCode.REQUEST_PARAMETER, "Unknown gallery.");
			}
			return gallery;
		}

		/// <summary>The new parts (1) are now seen (2).</summary>
		private ResponseGalleryReceive GalleryReceive(RequestGalleryReceive req, User u)
		{
			GalleryInfo gallery = FindGallery(u, req.galleryId);
			for (int i = 0; i < gallery.partsStates.Count; i++)
			{
				gallery.partsStates[i] = (gallery.partsStates[i] == 1) ? 2 : gallery.partsStates[i];
			}
			return new ResponseGalleryReceive(gallery.galleryId);
		}

		/// <summary>A completed gallery (1) sends its reward to the present box and becomes 2.</summary>
		private ResponseGalleryReceiveReward GalleryReceiveReward(RequestGalleryReceiveReward req, User u)
		{
			GalleryInfo gallery = FindGallery(u, req.galleryId);
			if (gallery.galleryState != 1)
			{
				throw new ApiError(SystemErrorCode.REQUEST_PARAMETER, "The gallery is not complete.");
			}
			gallery.galleryState = 2;
			MasterGallery master = m_master.List.masterGallery.Find(a => a.id == gallery.galleryId);
			AddPresent(u, master.item_type, master.item_id, master.item_count, "Gallery", master.name + " complete.");
			return new ResponseGalleryReceiveReward(gallery.galleryId);
		}

		//----------------------------------------------------------------------
		// friend
		//----------------------------------------------------------------------
		private ResponseFriendGetList FriendGetList(RequestFriendGetList req, User u)
		{
			List<OtherProfileInfo> friends = new List<OtherProfileInfo>();
			foreach (User other in m_users)
			{
				if (other != u && FriendState(u, other) != 0)
				{
					friends.Add(Other(u, other));
				}
			}
			return new ResponseFriendGetList(friends);
		}

		private User FindUser(User u, long user_id)
		{
			User other = m_users.Find(a => a.UserId == user_id && a != u);
			if (other == null)
			{
				throw new ApiError(SystemErrorCode.NOT_EXISTS_USER_ID, "The player was not found.");
			}
			return other;
		}

		/// <summary>Moves both sides from state from (as u sees it) to to_u and to_other.</summary>
		private OtherProfileInfo MoveFriend(User u, long user_id, int from, int to_u, int to_other)
		{
			User other = FindUser(u, user_id);
			if (FriendState(u, other) != from)
			{
				throw new ApiError(SystemErrorCode.FRIEND_STATUS_ERROR, "The friend state has changed.");
			}
			Link(u, other, to_u, to_other, u.Friends.TryGetValue(other.UserId, out Friend f) ? f.LikePoint : 0);
			return Other(u, other);
		}

		/// <summary>A like adds 10 like points to a friendship.</summary>
		private ResponseFriendLike FriendLike(RequestFriendLike req, User u)
		{
			User other = FindUser(u, req.targetUserId);
			if (FriendState(u, other) != 3)
			{
				throw new ApiError(SystemErrorCode.FRIEND_STATUS_ERROR, "You are not friends.");
			}
			u.Friends[other.UserId].LikePoint += 10;
			other.Friends[u.UserId].LikePoint += 10;
			return new ResponseFriendLike(Other(u, other));
		}

		/// <summary>state 1 with the player, 0 when no one else has that code.</summary>
		private ResponseFriendSearch FriendSearch(RequestFriendSearch req, User u)
		{
			User other = m_users.Find(a => a.UserCode == req.userCode && a != u);
			return (other != null) ? new ResponseFriendSearch(1, Other(u, other)) : new ResponseFriendSearch(0, new OtherProfileInfo());
		}

		//----------------------------------------------------------------------
		// story
		//----------------------------------------------------------------------
		/// <summary>
		/// Spends the stage's stamina and marks a new story played (2). Up to three friends support,
		/// each with a present box.
		/// </summary>
		private ResponseStoryPuzzleStart StoryPuzzleStart(RequestStoryPuzzleStart req, User u)
		{
			MasterStage stage = m_master.Stage(req.storyId);
			if (stage == null)
			{
				throw new ApiError(SystemErrorCode.STAGE_NOT_EXIST, "The stage does not exist.");
			}
			StoryInfo story = u.Stories.Find(a => a.storyId == stage.id);
			if (story == null || story.state == 0)
			{
				throw new ApiError(SystemErrorCode.STAGE_NOT_OPEN, "The stage is not open yet.");
			}
			if (u.Resource.stamina < stage.stamina)
			{
				throw new ApiError(SystemErrorCode.STAMINA_NOT_ENOUGHED, "Not enough stamina.");
			}
			u.Resource.stamina -= stage.stamina;
			story.state = Math.Max(story.state, 2);
			if (req.teamId >= 1 && req.teamId <= u.Teams.Count)
			{
				u.MainTeamId = req.teamId;
			}
			List<OtherProfileInfo> supporters = m_users.FindAll(a => a != u && FriendState(u, a) == 3).Take(3).Select(a => Other(u, a)).ToList();
			Game game = new Game
			{
				StoryId = stage.id,
				DoramaReward = new RewardInfo(1, "itm_agepo", 300, 2),
				PerfectReward = new RewardInfo(1, "itm_freejewel", 5, 3),
			};
			string id = Guid.NewGuid().ToString("N");
			u.Games.Clear();
			u.Games[id] = game;
			return new ResponseStoryPuzzleStart(u.Resource, id, supporters, supporters.ConvertAll(a => new RewardInfo(1, "itm_agepo", 100, 1)),
				game.DoramaReward, game.PerfectReward);
		}

		/// <summary>
		/// endState 0 is a retire and gives nothing. A played stage gives its coins and sends the
		/// friend and drama rewards (and, on a clear, the perfect reward) to the present box. A clear
		/// (likePoint of at least clear_like_point) gives the user exp; the first clear also its first
		/// gift, the next stage, and a part of its gallery. Event stages add likePoint to the event score.
		/// </summary>
		private ResponseStoryPuzzleResult StoryPuzzleResult(RequestStoryPuzzleResult req, User u)
		{
			if (!u.Games.TryGetValue(req.gameId ?? string.Empty, out Game game))
			{
				throw new ApiError(SystemErrorCode.REQUEST_PARAMETER, "Unknown game.");
			}
			u.Games.Remove(req.gameId);
			MasterStage stage = m_master.Stage(game.StoryId);
			StoryInfo story = u.Stories.Find(a => a.storyId == stage.id);
			bool played = req.endState != 0;
			bool clear = played && req.likePoint >= stage.clear_like_point;
			List<RewardInfo> rewards = new List<RewardInfo>();
			List<PresentInfo> presents = new List<PresentInfo>();
			List<CardInfo> cards = new List<CardInfo>();
			List<StoryInfo> stories = new List<StoryInfo>();
			List<GalleryInfo> galleries = new List<GalleryInfo>();
			if (played)
			{
				u.Resource.ageageCoin += req.ageageCoin;
				rewards.AddRange(req.rewards);
				if (req.isDorama != 0)
				{
					rewards.Add(game.DoramaReward);
				}
				if (clear && req.isPerfect != 0)
				{
					rewards.Add(game.PerfectReward);
				}
				foreach (RewardInfo reward in rewards)
				{
					presents.Add(AddPresent(u, reward.itemType, reward.itemId, reward.count, "Puzzle reward", stage.name));
				}
				if (!string.IsNullOrEmpty(stage.event_id))
				{
					AddEventScore(u, stage.event_id, req.likePoint, presents);
				}
			}
			if (clear)
			{
				AddExp(u, stage.user_exp);
				if (story.state != 3)
				{
					if (!string.IsNullOrEmpty(stage.first_gift_id))
					{
						Give(u, 1, stage.first_gift_id, stage.first_gift_count, cards);
					}
					story.state = 3;
					stories.Add(story);
					OpenNextStage(u, stage, stories);
					OpenGalleryPart(u, stage.clear_gift_id, rewards, galleries);
				}
			}
			return new ResponseStoryPuzzleResult(req.likePoint, clear ? 1 : 0, u.Resource, rewards, stories, cards, u.Items,
				galleries, presents, Recommend(u), u.EventScore);
		}

		/// <summary>The next section of the episode, else the first of the next episode.</summary>
		private void OpenNextStage(User u, MasterStage stage, List<StoryInfo> stories)
		{
			List<MasterStage> list = m_master.List.masterStage;
			MasterStage next = list.Find(a => a.category == stage.category && a.episode_id == stage.episode_id && a.section_id == stage.section_id + 1)
				?? list.Find(a => a.category == stage.category && a.episode_id == stage.episode_id + 1 && a.section_id == 1);
			if (next != null && !u.Stories.Exists(a => a.storyId == next.id && a.state != 0))
			{
				u.Stories.RemoveAll(a => a.storyId == next.id);
				StoryInfo story = new StoryInfo(next.id, 1);
				u.Stories.Add(story);
				stories.Add(story);
			}
		}

		/// <summary>Opens the next part (1 = new) of the stage's gallery; all parts open completes it (1).</summary>
		private void OpenGalleryPart(User u, string gallery_id, List<RewardInfo> rewards, List<GalleryInfo> galleries)
		{
			GalleryInfo gallery = u.Galleries.Find(a => a.galleryId == gallery_id);
			int index = (gallery != null) ? gallery.partsStates.IndexOf(0) : -1;
			if (index < 0)
			{
				return;
			}
			gallery.partsStates[index] = 1;
			if (!gallery.partsStates.Contains(0))
			{
				gallery.galleryState = 1;
			}
			MasterGalleryParts part = m_master.List.masterGalleryParts.Find(a => a.gallery_id == gallery_id && a.index == index + 1);
			rewards.Add(new RewardInfo(4, (part != null) ? part.id : gallery_id, 1, 1));
			galleries.Add(gallery);
		}

		/// <summary>Each event reward whose point the new score reaches goes to the present box (and its title to the titles).</summary>
		private void AddEventScore(User u, string event_id, int like_point, List<PresentInfo> presents)
		{
			if (u.EventScore.eventId != event_id)
			{
				u.EventScore = new EventScoreInfo(event_id, 0, 1);
			}
			int old = u.EventScore.score;
			u.EventScore.score += like_point;
			foreach (MasterEventReward reward in m_master.List.masterEventReward)
			{
				if (reward.event_id == event_id && reward.point > old && reward.point <= u.EventScore.score)
				{
					if (!string.IsNullOrEmpty(reward.item_id))
					{
						presents.Add(AddPresent(u, reward.item_type, reward.item_id, reward.item_count, "Event reward", reward.message));
					}
					if (!string.IsNullOrEmpty(reward.title_id) && !u.Titles.Exists(a => a.titleId == reward.title_id))
					{
						u.Titles.Add(new TitleInfo(reward.title_id, 1));
					}
				}
			}
		}

		//----------------------------------------------------------------------
		// report
		//----------------------------------------------------------------------
		private ResponseReportCrashLog ReportCrashLog(RequestReportCrashLog req, User u)
		{
			Console.WriteLine("crash log from user " + u.UserId + ": " + req.report);
			return new ResponseReportCrashLog();
		}
	}
}
