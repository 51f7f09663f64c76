/*
 * Declares the serializable data types for a set of server calls: request types derived from
 * drop.RequestBase, response types derived from drop.ResponseBase, and small shared records
 * (ResourceInfo, RewardInfo, StoryInfo, TeamInfo, TitleInfo) that the responses nest inside their
 * fields. The types hold no logic. Each one is public fields plus a parameterless constructor that
 * leaves those fields at default values. The response and record types also have a constructor
 * that copies its arguments into the fields in order. All types except ResponseReportCrashLog
 * override ToString to return UnityEngine.JsonUtility.ToJson of the instance, so logging an object
 * prints its field values as JSON.
 */
using System;
using System.Collections.Generic;

namespace net
{

// リクエストデータ

	[Serializable]
	public class RequestUserModifyBirthday : drop.RequestBase {
		/// <summary>
		/// Carries only a year and a month, both plain ints, with no day field. Nothing here checks
		/// their range, so an unset field serializes as 0.
		/// </summary>
		public int birthYear;
		public int birthMonth;

		/// <summary>
		/// Request types have no all-fields constructor. A caller creates one with new and then
		/// assigns the public fields, and any field it skips keeps its default value.
		/// </summary>
		public RequestUserModifyBirthday()
		{
		}

		/// <summary>
		/// JsonUtility writes public serializable fields, not properties, and uses each field name
		/// as the JSON key. Renaming or turning a field into a property therefore changes or drops
		/// that key in the output.
		/// </summary>
		public override string ToString()
		{
			return UnityEngine.JsonUtility.ToJson(this);
		}
	}

	/// <summary>
	/// Holds one free-text string. Nothing here limits its length or content, and the parameterless
	/// constructor leaves it null.
	/// </summary>
	[Serializable]
	public class RequestUserModifyComment : drop.RequestBase {
		public string comment;

		public RequestUserModifyComment()
		{
		}

		public override string ToString()
		{
			return UnityEngine.JsonUtility.ToJson(this);
		}
	}

	/// <summary>
	/// With name set to "abc", ToString produces JSON containing "name":"abc", alongside whatever
	/// serializable fields the base type adds.
	/// </summary>
	[Serializable]
	public class RequestUserModifyName : drop.RequestBase {
		public string name;

		public RequestUserModifyName()
		{
		}

		public override string ToString()
		{
			return UnityEngine.JsonUtility.ToJson(this);
		}
	}

	/// <summary>
	/// Pairs an int stepId with a string initCardSetId. The two are set independently, and nothing
	/// here ties one to the other. ResponseUserModifyStep below is the response type with the
	/// matching name.
	/// </summary>
	[Serializable]
	public class RequestUserModifyStep : drop.RequestBase {
		public int stepId;
		public string initCardSetId;

		public RequestUserModifyStep()
		{
		}

		public override string ToString()
		{
			return UnityEngine.JsonUtility.ToJson(this);
		}
	}

	/// <summary>
	/// Declares no fields of its own, so its JSON carries only what drop.RequestBase contributes,
	/// if anything. The request is identified by its type alone.
	/// </summary>
	[Serializable]
	public class RequestUserProfile : drop.RequestBase
	{
		public RequestUserProfile()
		{
		}

		public override string ToString()
		{
			return UnityEngine.JsonUtility.ToJson(this);
		}
	}

	/// <summary>
	/// Like RequestUserProfile, this type has no fields of its own, and only its type distinguishes
	/// it.
	/// </summary>
	[Serializable]
	public class RequestUserRegisterInherit : drop.RequestBase
	{
		public RequestUserRegisterInherit()
		{
		}

		public override string ToString()
		{
			return UnityEngine.JsonUtility.ToJson(this);
		}
	}

	[Serializable]
	public class RequestUserRegisterNoticeState : drop.RequestBase
	{
		/// <summary>
		/// Starts as null under the parameterless constructor. Nothing here removes duplicate ids
		/// or checks for an empty list before serialization.
		/// </summary>
		public List<int> noticeIds;

		public RequestUserRegisterNoticeState()
		{
		}

		public override string ToString()
		{
			return UnityEngine.JsonUtility.ToJson(this);
		}
	}

// レスポンスデータ

	[Serializable]
	public class ResourceInfo {
		/// <summary>
		/// ResourceInfo does not derive from ResponseBase. It is a nested snapshot that appears as
		/// the resource field of many responses (card, present, shop and story types and the user
		/// profile). payJewel and freeJewel are kept separate, and nothing here sums them. A
		/// combined count must be computed, for example 30 + 20 = 50.
		/// </summary>
		public int rank;
		public int exp;
		public int payJewel;
		public int freeJewel;
		public int ageageCoin;
		public int stamina;
		/// <summary>
		/// Stamina's value sits beside this separate long field. No code in this type relates the
		/// two or advances stamina over time.
		/// </summary>
		public long staminaRecoverAt;

		public ResourceInfo()
		{
		}

		/// <summary>
		/// Arguments are positional, and the first six are all int (rank, exp, payJewel, freeJewel,
		/// ageageCoin, stamina). Swapping two of them, such as payJewel and freeJewel, still
		/// compiles and silently stores the values in the wrong fields.
		/// </summary>
		public ResourceInfo(int rank, int exp, int payJewel, int freeJewel, int ageageCoin, int stamina, long staminaRecoverAt)
		{
			this.rank = rank;
			this.exp = exp;
			this.payJewel = payJewel;
			this.freeJewel = freeJewel;
			this.ageageCoin = ageageCoin;
			this.stamina = stamina;
			this.staminaRecoverAt = staminaRecoverAt;
		}

		public override string ToString()
		{
			return UnityEngine.JsonUtility.ToJson(this);
		}
	}

	/// <summary>
	/// Returns two int version numbers and two revision strings. maintenance is an int, not a bool,
	/// and this type does not say which values mean what. maintenanceMessage is a separate string
	/// that can be set independently of it.
	/// </summary>
	[Serializable]
	public class ResponseAccountBoot : drop.ResponseBase
	{
		public int resVersion;
		public int masterVersion;
		public string serverRevision;
		public string serverRevisionAt;
		public int maintenance;
		public string maintenanceMessage;

		public ResponseAccountBoot()
		{
		}

		/// <summary>
		/// Parameters follow the field declaration order. resVersion and masterVersion are both
		/// int, so swapping them compiles unnoticed.
		/// </summary>
		public ResponseAccountBoot(int resVersion, int masterVersion, string serverRevision, string serverRevisionAt, int maintenance, string maintenanceMessage)
		{
			this.resVersion = resVersion;
			this.masterVersion = masterVersion;
			this.serverRevision = serverRevision;
			this.serverRevisionAt = serverRevisionAt;
			this.maintenance = maintenance;
			this.maintenanceMessage = maintenanceMessage;
		}

		public override string ToString()
		{
			return UnityEngine.JsonUtility.ToJson(this);
		}
	}

	/// <summary>
	/// Has the same three fields as ResponseAccountInherit but is a distinct type. Code that
	/// handles one cannot take the other without copying the fields across.
	/// </summary>
	[Serializable]
	public class ResponseAccountCreate : drop.ResponseBase
	{
		public int state;
		public long accountId;
		public long userId;

		public ResponseAccountCreate()
		{
		}

		/// <summary>
		/// accountId and userId are both long, so passing them in the wrong order compiles and
		/// stores each in the other's field.
		/// </summary>
		public ResponseAccountCreate(int state, long accountId, long userId)
		{
			this.state = state;
			this.accountId = accountId;
			this.userId = userId;
		}

		public override string ToString()
		{
			return UnityEngine.JsonUtility.ToJson(this);
		}
	}

	/// <summary>
	/// Same layout as ResponseAccountCreate, so the same rule about the two long arguments applies
	/// to its constructor.
	/// </summary>
	[Serializable]
	public class ResponseAccountInherit : drop.ResponseBase {

		public int state;
		public long accountId;
		public long userId;

		public ResponseAccountInherit()
		{
		}

		public ResponseAccountInherit(int state, long accountId, long userId)
		{
			this.state = state;
			this.accountId = accountId;
			this.userId = userId;
		}

		public override string ToString()
		{
			return UnityEngine.JsonUtility.ToJson(this);
		}
	}

	/// <summary>
	/// Field for field, this matches ResponseDebugUserLogin: a long userId, an int stateId and a
	/// string userCode. The field here is named stateId, whereas most other responses use state.
	/// </summary>
	[Serializable]
	public class ResponseAccountLogin : drop.ResponseBase {
		public long userId;
		public int stateId;
		public string userCode;

		public ResponseAccountLogin()
		{
		}

		public ResponseAccountLogin(long userId, int stateId, string userCode)
		{
			this.userId = userId;
			this.stateId = stateId;
			this.userCode = userCode;
		}

		public override string ToString()
		{
			return UnityEngine.JsonUtility.ToJson(this);
		}
	}

	/// <summary>
	/// Returns the updated resource snapshot, a state code, the resulting card and the uids of
	/// consumed cards. Anyone holding cards by uid would apply card and lostUids together, removing
	/// every listed uid and storing card under the uid it carries.
	/// </summary>
	[Serializable]
	public class ResponseCardComposite : drop.ResponseBase {
		public ResourceInfo resource;
		public int state;
		public CardInfo card;		// 合成後カード。同一伝説カード同士で合成した時、uidが更新される。
		public List<long> lostUids;	// （合成に使用。削除されたため存在しないカード達）のuid配列

		public ResponseCardComposite()
		{
		}

		/// <summary>
		/// Lists are stored by reference, not copied, so later changes to the caller's lostUids
		/// list show through this object.
		/// </summary>
		public ResponseCardComposite(ResourceInfo resource, int state, CardInfo card, List<long> lostUids)
		{
			this.resource = resource;
			this.state = state;
			this.card = card;
			this.lostUids = lostUids;
		}

		public override string ToString()
		{
			return UnityEngine.JsonUtility.ToJson(this);
		}
	}

	/// <summary>
	/// Same shape as ResponseCardComposite but without a state field. The resource snapshot, the
	/// card and the removed uids come back in one object.
	/// </summary>
	[Serializable]
	public class ResponseCardEvolution : drop.ResponseBase {
		public ResourceInfo resource;
		public CardInfo card;		// レアリティが変更されたら、uid変わる
		public List<long> lostUids;	// 神ガチャから降臨させた時、削除されたため存在しないカード達のuid配列

		public ResponseCardEvolution()
		{
		}

		public ResponseCardEvolution(ResourceInfo resource, CardInfo card, List<long> lostUids)
		{
			this.resource = resource;
			this.card = card;
			this.lostUids = lostUids;
		}

		public override string ToString()
		{
			return UnityEngine.JsonUtility.ToJson(this);
		}
	}

	/// <summary>
	/// Returns one CardInfo and no state. ResponseCardUnfavorite below has the same single field.
	/// </summary>
	[Serializable]
	public class ResponseCardFavorite : drop.ResponseBase
	{
		public CardInfo card;

		public ResponseCardFavorite()
		{
		}

		public ResponseCardFavorite(CardInfo card)
		{
			this.card = card;
		}

		public override string ToString()
		{
			return UnityEngine.JsonUtility.ToJson(this);
		}
	}

	/// <summary>
	/// Returns a list of CardInfo rather than one card, so a caller updates each card it contains.
	/// An empty or null list carries no updates.
	/// </summary>
	[Serializable]
	public class ResponseCardModifyFavorites : drop.ResponseBase
	{
		public List<CardInfo> cards;

		public ResponseCardModifyFavorites()
		{
		}

		public ResponseCardModifyFavorites(List<CardInfo> cards)
		{
			this.cards = cards;
		}

		public override string ToString()
		{
			return UnityEngine.JsonUtility.ToJson(this);
		}
	}

	/// <summary>
	/// mainTeamId is an int, like TeamInfo.teamId. Nothing here checks that it matches the teamId
	/// of any entry in teams.
	/// </summary>
	[Serializable]
	public class ResponseCardModifyTeam : drop.ResponseBase {
		public int mainTeamId;
  		public List<TeamInfo> teams;
		public List<CardInfo> cards;

		public ResponseCardModifyTeam()
		{
		}

		public ResponseCardModifyTeam(int mainTeamId, List<TeamInfo> teams, List<CardInfo> cards)
		{
			this.mainTeamId = mainTeamId;
			this.teams = teams;
			this.cards = cards;
		}

		public override string ToString()
		{
			return UnityEngine.JsonUtility.ToJson(this);
		}
	}

	/// <summary>
	/// Returns no card, only the resource snapshot and the uids that no longer exist.
	/// </summary>
	[Serializable]
	public class ResponseCardSell : drop.ResponseBase
	{
		public ResourceInfo resource;
		public List<long> lostUids;		// 売却処理されたため存在しないカードのuid配列

		public ResponseCardSell()
		{
		}

		public ResponseCardSell(ResourceInfo resource, List<long> lostUids)
		{
			this.resource = resource;
			this.lostUids = lostUids;
		}

		public override string ToString()
		{
			return UnityEngine.JsonUtility.ToJson(this);
		}
	}

	/// <summary>
	/// Mirrors ResponseCardFavorite field for field, so changing one type's layout does not change
	/// the other.
	/// </summary>
	[Serializable]
	public class ResponseCardUnfavorite : drop.ResponseBase
	{
		public CardInfo card;

		public ResponseCardUnfavorite()
		{
		}

		public ResponseCardUnfavorite(CardInfo card)
		{
			this.card = card;
		}

		public override string ToString()
		{
			return UnityEngine.JsonUtility.ToJson(this);
		}
	}

	/// <summary>
	/// Identical in layout to ResponseAccountLogin, but a separate type that does not share code
	/// with it.
	/// </summary>
	[Serializable]
	public class ResponseDebugUserLogin : drop.ResponseBase {
		public long userId;
		public int stateId;
		public string userCode;

		public ResponseDebugUserLogin()
		{
		}

		public ResponseDebugUserLogin(long userId, int stateId, string userCode)
		{
			this.userId = userId;
			this.stateId = stateId;
			this.userCode = userCode;
		}

		public override string ToString()
		{
			return UnityEngine.JsonUtility.ToJson(this);
		}
	}

	/// <summary>
	/// ResponseFriendAccept, Cancel, Disolve, Reject, Request and Search all carry an int state and
	/// one OtherProfileInfo. The meaning of the state values is not defined in this file.
	/// </summary>
	[Serializable]
	public class ResponseFriendAccept : drop.ResponseBase {
		public int state;
		public OtherProfileInfo otherProfile;

		public ResponseFriendAccept()
		{
		}

		public ResponseFriendAccept(int state, OtherProfileInfo otherProfile)
		{
			this.state = state;
			this.otherProfile = otherProfile;
		}

		public override string ToString()
		{
			return UnityEngine.JsonUtility.ToJson(this);
		}
	}

	[Serializable]
	public class ResponseFriendCancel : drop.ResponseBase {
		public int state;
		public OtherProfileInfo otherProfile;

		public ResponseFriendCancel()
		{
		}

		public ResponseFriendCancel(int state, OtherProfileInfo otherProfile)
		{
			this.state = state;
			this.otherProfile = otherProfile;
		}

		public override string ToString()
		{
			return UnityEngine.JsonUtility.ToJson(this);
		}
	}

	[Serializable]
	public class ResponseFriendDisolve : drop.ResponseBase {
		public int state;
		public OtherProfileInfo otherProfile;

		public ResponseFriendDisolve()
		{
		}

		public ResponseFriendDisolve(int state, OtherProfileInfo otherProfile)
		{
			this.state = state;
			this.otherProfile = otherProfile;
		}

		public override string ToString()
		{
			return UnityEngine.JsonUtility.ToJson(this);
		}
	}

	/// <summary>
	/// Returns the list as a whole with no count field, so its size is the list's own Count.
	/// </summary>
	[Serializable]
	public class ResponseFriendGetList : drop.ResponseBase {
		public List<OtherProfileInfo> friends;

		public ResponseFriendGetList()
		{
		}

		public ResponseFriendGetList(List<OtherProfileInfo> friends)
		{
			this.friends = friends;
		}

		public override string ToString()
		{
			return UnityEngine.JsonUtility.ToJson(this);
		}
	}

	/// <summary>
	/// Unlike the other friend responses, this one has only otherProfile and no state field.
	/// </summary>
	[Serializable]
	public class ResponseFriendLike : drop.ResponseBase {
		public OtherProfileInfo otherProfile;

		public ResponseFriendLike()
		{
		}

		public ResponseFriendLike(OtherProfileInfo otherProfile)
		{
			this.otherProfile = otherProfile;
		}

		public override string ToString()
		{
			return UnityEngine.JsonUtility.ToJson(this);
		}
	}

	[Serializable]
	public class ResponseFriendReject : drop.ResponseBase {
		public int state;
		public OtherProfileInfo otherProfile;

		public ResponseFriendReject()
		{
		}

		public ResponseFriendReject(int state, OtherProfileInfo otherProfile)
		{
			this.state = state;
			this.otherProfile = otherProfile;
		}

		public override string ToString()
		{
			return UnityEngine.JsonUtility.ToJson(this);
		}
	}

	[Serializable]
	public class ResponseFriendRequest : drop.ResponseBase {
		public int state;
		public OtherProfileInfo otherProfile;

		public ResponseFriendRequest()
		{
		}

		public ResponseFriendRequest(int state, OtherProfileInfo otherProfile)
		{
			this.state = state;
			this.otherProfile = otherProfile;
		}

		public override string ToString()
		{
			return UnityEngine.JsonUtility.ToJson(this);
		}
	}

	[Serializable]
	public class ResponseFriendSearch : drop.ResponseBase {
		public int state;
		public OtherProfileInfo otherProfile;

		public ResponseFriendSearch()
		{
		}

		public ResponseFriendSearch(int state, OtherProfileInfo otherProfile)
		{
			this.state = state;
			this.otherProfile = otherProfile;
		}

		public override string ToString()
		{
			return UnityEngine.JsonUtility.ToJson(this);
		}
	}

	/// <summary>
	/// Holds just a galleryId string. ResponseGalleryReceiveReward below has the same single field
	/// but is a separate type.
	/// </summary>
	[Serializable]
	public class ResponseGalleryReceive : drop.ResponseBase {
		public string galleryId;

		public ResponseGalleryReceive()
		{
		}

		public ResponseGalleryReceive(string galleryId)
		{
			this.galleryId = galleryId;
		}

		public override string ToString()
		{
			return UnityEngine.JsonUtility.ToJson(this);
		}
	}

	[Serializable]
	public class ResponseGalleryReceiveReward : drop.ResponseBase {
		public string galleryId;

		public ResponseGalleryReceiveReward()
		{
		}

		public ResponseGalleryReceiveReward(string galleryId)
		{
			this.galleryId = galleryId;
		}

		public override string ToString()
		{
			return UnityEngine.JsonUtility.ToJson(this);
		}
	}

	/// <summary>
	/// Holds 31 lists, one per master table type, each of a different element type. The lists are
	/// independent, and nothing here links entries across them.
	/// </summary>
	[Serializable]
	public class ResponseMasterGetList : drop.ResponseBase {
		public List<MasterCard> masterCard;
		public List<MasterCardLevel> masterCardLevel;
		public List<MasterCardSpattack> masterCardSpattack;
		public List<MasterCharacter> masterCharacter;
		public List<MasterCharacterSerif> masterCharacterSerif;
		public List<MasterDorama> masterDorama;
		public List<MasterEvolution> masterEvolution;
		public List<MasterEvent> masterEvent;
		public List<MasterEventReward> masterEventReward;
		public List<MasterFriendly> masterFriendly;
		public List<MasterGacha> masterGacha;
		public List<MasterGallery> masterGallery;
		public List<MasterGalleryParts> masterGalleryParts;
		public List<MasterGameConfig> masterGameConfig;
		public List<MasterItem> masterItem;
		public List<MasterLoginBonus> masterLoginBonus;
		public List<MasterLoginBonusReward> masterLoginBonusReward;
		public List<MasterPurchase> masterPurchase;
		public List<MasterRarity> masterRarity;
		public List<MasterPuzzleItemDrop> masterPuzzleItemDrop;
		public List<MasterTeamName> masterTeamName;
		public List<MasterSkill> masterSkill;
		public List<MasterStage> masterStage;
		public List<MasterStageCondition> masterStageCondition;
		public List<MasterTitle> masterTitle;
		public List<MasterTutorial> masterTutorial;
		public List<MasterUserRank> masterUserRank;
		public List<MasterMessage> masterMessage;
		public List<MasterHelp> masterHelp;
		public List<MasterBanner> masterBanner;
		public List<MasterCombo> masterCombo;

		public ResponseMasterGetList()
		{
		}

		/// <summary>
		/// Parameters appear in the same order as the fields. Because every parameter has a
		/// distinct list type, passing arguments in the wrong order fails to compile instead of
		/// storing data in the wrong field.
		/// </summary>
		public ResponseMasterGetList(List<MasterCard> masterCard, List<MasterCardLevel> masterCardLevel, List<MasterCardSpattack> masterCardSpattack, List<MasterCharacter> masterCharacter, List<MasterCharacterSerif> masterCharacterSerif, List<MasterDorama> masterDorama, List<MasterEvolution> masterEvolution, List<MasterEvent> masterEvent, List<MasterEventReward> masterEventReward, List<MasterFriendly> masterFriendly, List<MasterGacha> masterGacha, List<MasterGallery> masterGallery, List<MasterGalleryParts> masterGalleryParts, List<MasterGameConfig> masterGameConfig, List<MasterItem> masterItem, List<MasterLoginBonus> masterLoginBonus, List<MasterLoginBonusReward> masterLoginBonusReward, List<MasterPurchase> masterPurchase, List<MasterRarity> masterRarity, List<MasterPuzzleItemDrop> masterPuzzleItemDrop, List<MasterTeamName> masterTeamName, List<MasterSkill> masterSkill, List<MasterStage> masterStage, List<MasterStageCondition> masterStageCondition, List<MasterTitle> masterTitle, List<MasterTutorial> masterTutorial, List<MasterUserRank> masterUserRank, List<MasterMessage> masterMessage, List<MasterHelp> masterHelp, List<MasterBanner> masterBanner, List<MasterCombo> masterCombo)
		{
			this.masterCard = masterCard;
			this.masterCardLevel = masterCardLevel;
			this.masterCardSpattack = masterCardSpattack;
			this.masterCharacter = masterCharacter;
			this.masterCharacterSerif = masterCharacterSerif;
			this.masterDorama = masterDorama;
			this.masterEvolution = masterEvolution;
			this.masterEvent = masterEvent;
			this.masterEventReward = masterEventReward;
			this.masterFriendly = masterFriendly;
			this.masterGacha = masterGacha;
			this.masterGallery = masterGallery;
			this.masterGalleryParts = masterGalleryParts;
			this.masterGameConfig = masterGameConfig;
			this.masterItem = masterItem;
			this.masterLoginBonus = masterLoginBonus;
			this.masterLoginBonusReward = masterLoginBonusReward;
			this.masterPurchase = masterPurchase;
			this.masterRarity = masterRarity;
			this.masterPuzzleItemDrop = masterPuzzleItemDrop;
			this.masterTeamName = masterTeamName;
			this.masterSkill = masterSkill;
			this.masterStage = masterStage;
			this.masterStageCondition = masterStageCondition;
			this.masterTitle = masterTitle;
			this.masterTutorial = masterTutorial;
			this.masterUserRank = masterUserRank;
			this.masterMessage = masterMessage;
			this.masterHelp = masterHelp;
			this.masterBanner = masterBanner;
			this.masterCombo = masterCombo;
		}

		public override string ToString()
		{
			return UnityEngine.JsonUtility.ToJson(this);
		}
	}

	/// <summary>
	/// Returns a list of PresentInfo. ResponseStoryPuzzleResult also carries a presents list of the
	/// same type.
	/// </summary>
	[Serializable]
	public class ResponsePresentGetList : drop.ResponseBase {
		public List<PresentInfo> presents;

		public ResponsePresentGetList()
		{
		}

		public ResponsePresentGetList(List<PresentInfo> presents)
		{
			this.presents = presents;
		}

		public override string ToString()
		{
			return UnityEngine.JsonUtility.ToJson(this);
		}
	}

	[Serializable]
	public class ResponsePresentReceive : drop.ResponseBase {
		/// <summary>
		/// receivedIds arrives together with the resource snapshot, items and cards in one object,
		/// so they can be applied together.
		/// </summary>
		public List<long> receivedIds;		// 受け取り済みのプレゼントのid配列
		public ResourceInfo resource;
		public List<ItemInfo> items;
		public List<CardInfo> cards;

		public ResponsePresentReceive()
		{
		}

		public ResponsePresentReceive(List<long> receivedIds, ResourceInfo resource, List<ItemInfo> items, List<CardInfo> cards)
		{
			this.receivedIds = receivedIds;
			this.resource = resource;
			this.items = items;
			this.cards = cards;
		}

		public override string ToString()
		{
			return UnityEngine.JsonUtility.ToJson(this);
		}
	}

	/// <summary>
	/// Declares no fields and is the only type here that does not override ToString. Its ToString
	/// comes from drop.ResponseBase or object, not from JsonUtility in this class.
	/// </summary>
	[Serializable]
	public class ResponseReportCrashLog : drop.ResponseBase
	{

		public ResponseReportCrashLog()
		{
		}

	}

	/// <summary>
	/// Returns both the profile and the resource snapshot, and these are the only two fields.
	/// </summary>
	[Serializable]
	public class ResponseShopExpandBox : drop.ResponseBase {
		public ProfileInfo profile;
		public ResourceInfo resource;

		public ResponseShopExpandBox()
		{
		}

		public ResponseShopExpandBox(ProfileInfo profile, ResourceInfo resource)
		{
			this.profile = profile;
			this.resource = resource;
		}

		public override string ToString()
		{
			return UnityEngine.JsonUtility.ToJson(this);
		}
	}

	/// <summary>
	/// Returns the resource snapshot and a list of CardInfo. The list is stored as received, with
	/// no check for null or empty.
	/// </summary>
	[Serializable]
	public class ResponseShopGacha : drop.ResponseBase {
		public ResourceInfo resource;
		public List<CardInfo> cards;

		public ResponseShopGacha()
		{
		}

		public ResponseShopGacha(ResourceInfo resource, List<CardInfo> cards)
		{
			this.resource = resource;
			this.cards = cards;
		}

		public override string ToString()
		{
			return UnityEngine.JsonUtility.ToJson(this);
		}
	}

	/// <summary>
	/// Holds eleven fields. The first two, likePoint and state, are both int, so swapping their
	/// constructor arguments compiles unnoticed. eventScore is a single object, not a list.
	/// </summary>
	[Serializable]
	public class ResponseStoryPuzzleResult : drop.ResponseBase {
		public int likePoint;
		public int state;
		public ResourceInfo resource;
		public List<RewardInfo> rewards;
		public List<StoryInfo> stories;
		public List<CardInfo> cards;
		public List<ItemInfo> items;
		public List<GalleryInfo> galleries;
		public List<PresentInfo> presents;
		public List<OtherProfileInfo> recommendUsers;
		public EventScoreInfo eventScore;

		public ResponseStoryPuzzleResult()
		{
		}

		public ResponseStoryPuzzleResult(int likePoint, int state, ResourceInfo resource, List<RewardInfo> rewards, List<StoryInfo> stories, List<CardInfo> cards, List<ItemInfo> items, List<GalleryInfo> galleries, List<PresentInfo> presents, List<OtherProfileInfo> recommendUsers, EventScoreInfo eventScore)
		{
			this.likePoint = likePoint;
			this.state = state;
			this.resource = resource;
			this.rewards = rewards;
			this.stories = stories;
			this.cards = cards;
			this.items = items;
			this.galleries = galleries;
			this.presents = presents;
			this.recommendUsers = recommendUsers;
			this.eventScore = eventScore;
		}

		public override string ToString()
		{
			return UnityEngine.JsonUtility.ToJson(this);
		}
	}

	[Serializable]
	public class ResponseStoryPuzzleStart : drop.ResponseBase {
		public ResourceInfo resource;
		public string gameId;
		public List<OtherProfileInfo> supporters;
		public List<RewardInfo> friendRewards;
		public RewardInfo doramaReward;
		public RewardInfo perfectReward;

		public ResponseStoryPuzzleStart()
		{
		}

		/// <summary>
		/// doramaReward and perfectReward are both RewardInfo, so swapping these two arguments
		/// compiles and stores each reward in the other's field.
		/// </summary>
		public ResponseStoryPuzzleStart(ResourceInfo resource, string gameId, List<OtherProfileInfo> supporters, List<RewardInfo> friendRewards, RewardInfo doramaReward, RewardInfo perfectReward)
		{
			this.resource = resource;
			this.gameId = gameId;
			this.supporters = supporters;
			this.friendRewards = friendRewards;
			this.doramaReward = doramaReward;
			this.perfectReward = perfectReward;
		}

		public override string ToString()
		{
			return UnityEngine.JsonUtility.ToJson(this);
		}
	}

	/// <summary>
	/// presentCount, noticeCount and friendReceiveCount are separate ints next to the notices list.
	/// Nothing here keeps noticeCount equal to the number of entries in notices.
	/// </summary>
	[Serializable]
	public class ResponseUserHome : drop.ResponseBase {
		public List<LoginBonusInfo> loginBonus;
		public int presentCount;
		public int noticeCount;
		public int friendReceiveCount;
		public List<NoticeInfo> notices;
		public List<StoryInfo> stories;

		public ResponseUserHome()
		{
		}

		/// <summary>
		/// The three int counts sit next to each other in the parameter list, so a misordered call
		/// still compiles.
		/// </summary>
		public ResponseUserHome(List<LoginBonusInfo> loginBonus, int presentCount, int noticeCount, int friendReceiveCount, List<NoticeInfo> notices, List<StoryInfo> stories)
		{
			this.loginBonus = loginBonus;
			this.presentCount = presentCount;
			this.noticeCount = noticeCount;
			this.friendReceiveCount = friendReceiveCount;
			this.notices = notices;
			this.stories = stories;
		}

		public override string ToString()
		{
			return UnityEngine.JsonUtility.ToJson(this);
		}
	}

	/// <summary>
	/// Returns only the profile, with no state field, unlike ResponseUserModifyComment and
	/// ResponseUserModifyName.
	/// </summary>
	[Serializable]
	public class ResponseUserModifyBirthday : drop.ResponseBase {
		public ProfileInfo profile;

		public ResponseUserModifyBirthday()
		{
		}

		public ResponseUserModifyBirthday(ProfileInfo profile)
		{
			this.profile = profile;
		}

		public override string ToString()
		{
			return UnityEngine.JsonUtility.ToJson(this);
		}
	}

	/// <summary>
	/// Pairs an int state with the profile. ResponseUserModifyName below has the same layout.
	/// </summary>
	[Serializable]
	public class ResponseUserModifyComment : drop.ResponseBase {
		public int state;
		public ProfileInfo profile;

		public ResponseUserModifyComment()
		{
		}

		public ResponseUserModifyComment(int state, ProfileInfo profile)
		{
			this.state = state;
			this.profile = profile;
		}

		public override string ToString()
		{
			return UnityEngine.JsonUtility.ToJson(this);
		}
	}

	[Serializable]
	public class ResponseUserModifyName : drop.ResponseBase {
		public int state;
		public ProfileInfo profile;

		public ResponseUserModifyName()
		{
		}

		public ResponseUserModifyName(int state, ProfileInfo profile)
		{
			this.state = state;
			this.profile = profile;
		}

		public override string ToString()
		{
			return UnityEngine.JsonUtility.ToJson(this);
		}
	}

	/// <summary>
	/// tutorialFlag is a string, not a number or bool. ResponseUserProfile carries a field with the
	/// same name and type.
	/// </summary>
	[Serializable]
	public class ResponseUserModifyStep : drop.ResponseBase {
		public string tutorialFlag;
		public ProfileInfo profile;
		public List<CardInfo> cards;
		public List<TeamInfo> teams;

		public ResponseUserModifyStep()
		{
		}

		public ResponseUserModifyStep(string tutorialFlag, ProfileInfo profile, List<CardInfo> cards, List<TeamInfo> teams)
		{
			this.tutorialFlag = tutorialFlag;
			this.profile = profile;
			this.cards = cards;
			this.teams = teams;
		}

		public override string ToString()
		{
			return UnityEngine.JsonUtility.ToJson(this);
		}
	}

	/// <summary>
	/// This is the largest snapshot in the file. eventScore and closeEventScore share the
	/// EventScoreInfo type, so swapping them in the constructor compiles unnoticed. cardHistory
	/// holds strings, not the long values used by lostUids and memberUids.
	/// </summary>
	[Serializable]
	public class ResponseUserProfile : drop.ResponseBase {
		public int mainTeamId;
		public string tutorialFlag;
		public ProfileInfo profile;
		public ResourceInfo resource;
		public List<ItemInfo> items;
		public List<CardInfo> cards;
		public List<TeamInfo> teams;
		public List<StoryInfo> stories;
		public List<GalleryInfo> galleries;
		public List<TitleInfo> titles;
		public EventScoreInfo eventScore;
		public EventScoreInfo closeEventScore;
		public List<string> cardHistory;
		public List<OtherProfileInfo> recommendUsers;

		public ResponseUserProfile()
		{
		}

		/// <summary>
		/// All fourteen arguments are stored as given. List arguments are kept by reference, so the
		/// caller's lists and this object share the same instances.
		/// </summary>
		public ResponseUserProfile(int mainTeamId, string tutorialFlag, ProfileInfo profile, ResourceInfo resource, List<ItemInfo> items, List<CardInfo> cards, List<TeamInfo> teams, List<StoryInfo> stories, List<GalleryInfo> galleries, List<TitleInfo> titles, EventScoreInfo eventScore, EventScoreInfo closeEventScore, List<string> cardHistory, List<OtherProfileInfo> recommendUsers)
		{
			this.mainTeamId = mainTeamId;
			this.tutorialFlag = tutorialFlag;
			this.profile = profile;
			this.resource = resource;
			this.items = items;
			this.cards = cards;
			this.teams = teams;
			this.stories = stories;
			this.galleries = galleries;
			this.titles = titles;
			this.eventScore = eventScore;
			this.closeEventScore = closeEventScore;
			this.cardHistory = cardHistory;
			this.recommendUsers = recommendUsers;
		}

		public override string ToString()
		{
			return UnityEngine.JsonUtility.ToJson(this);
		}
	}

	/// <summary>
	/// Pairs an inheritCode string with a long expireTime. This type does not compare expireTime
	/// against any clock.
	/// </summary>
	[Serializable]
	public class ResponseUserRegisterInherit : drop.ResponseBase {
		public string inheritCode;
		public long expireTime;

		public ResponseUserRegisterInherit()
		{
		}

		public ResponseUserRegisterInherit(string inheritCode, long expireTime)
		{
			this.inheritCode = inheritCode;
			this.expireTime = expireTime;
		}

		public override string ToString()
		{
			return UnityEngine.JsonUtility.ToJson(this);
		}
	}

	[Serializable]
	public class ResponseUserRegisterNoticeState : drop.ResponseBase {
		/// <summary>
		/// Returns one int count. ResponseUserHome also has a noticeCount field, and nothing here
		/// keeps the two in step.
		/// </summary>
		public int noticeCount;

		public ResponseUserRegisterNoticeState()
		{
		}

		public ResponseUserRegisterNoticeState(int noticeCount)
		{
			this.noticeCount = noticeCount;
		}

		public override string ToString()
		{
			return UnityEngine.JsonUtility.ToJson(this);
		}
	}

	[Serializable]
	public class RewardInfo {
		/// <summary>
		/// The parameterless constructor leaves itemType at 0, which matches none of the codes
		/// listed here.
		/// </summary>
		public int itemType;		// 1:amulet、2:coin、3:jewel、4:stamina、5:item、6:leaderCard、7:randomCard、8:ageageGacha
		public string itemId;
		public int count;
		public int rarity;

		public RewardInfo()
		{
		}

		/// <summary>
		/// count and rarity are adjacent int parameters, so passing them in reverse order compiles
		/// without error.
		/// </summary>
		public RewardInfo(int itemType, string itemId, int count, int rarity)
		{
			this.itemType = itemType;
			this.itemId = itemId;
			this.count = count;
			this.rarity = rarity;
		}

		public override string ToString()
		{
			return UnityEngine.JsonUtility.ToJson(this);
		}
	}

	[Serializable]
	public class StoryInfo {
  		// storyId + state
    	//  0: 受け取り可能な報酬あり
     	//　1: 未プレイ
        //　2: 全クリア+報酬受け取り済み
		public string storyId;
		/// <summary>
		/// state is a plain int and nothing here rejects values outside the listed ones. The
		/// parameterless constructor leaves it at 0, which under the listed codes reads as a
		/// claimable reward, not as unplayed.
		/// </summary>
		public int state;

		public StoryInfo()
		{
		}

		public StoryInfo(string storyId, int state)
		{
			this.storyId = storyId;
			this.state = state;
		}

		public override string ToString()
		{
			return UnityEngine.JsonUtility.ToJson(this);
		}
	}

	[Serializable]
	public class TeamInfo {
		public int teamId;
		public string name;
		/// <summary>
		/// A list of long values, the same element type as the lostUids lists above. Nothing here
		/// limits the number of members or rejects duplicates.
		/// </summary>
		public List<long> memberUids;

		public TeamInfo()
		{
		}

		public TeamInfo(int teamId, string name, List<long> memberUids)
		{
			this.teamId = teamId;
			this.name = name;
			this.memberUids = memberUids;
		}

		public override string ToString()
		{
			return UnityEngine.JsonUtility.ToJson(this);
		}
	}

	[Serializable]
	public class TitleInfo {
		public string titleId;
		/// <summary>
		/// An int state next to a titleId string. Its values are not defined in this file, and an
		/// unset state is 0.
		/// </summary>
		public int state;

		public TitleInfo()
		{
		}

		public TitleInfo(string titleId, int state)
		{
			this.titleId = titleId;
			this.state = state;
		}

		public override string ToString()
		{
			return UnityEngine.JsonUtility.ToJson(this);
		}
	}

}
