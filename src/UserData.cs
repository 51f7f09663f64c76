/*
 * Holds one user's data in two groups: values saved on the device and state received from the
 * server. The server state fields start as empty objects and lists rather than null. The stamina,
 * experience and friend limits are not stored here; they come from the master row whose rank
 * equals Resource.rank, found once WebMasterData has its master data.
 */
using System.Collections.Generic;
using net;

/// <summary>
/// ユーザーデータ。端末に保存する値とサーバーから受け取った状態
/// </summary>
public class UserData
{
	//-------------------------------------
	// 端末に保存する値 (UserPrefs.Save / Load)
	//-------------------------------------
	public string UUId = string.Empty;
	public long AccountId = 0;
	public string UserId = string.Empty;
	public string LoginId = string.Empty;
	/// <summary>0 to 6</summary>
	public int BGMVolume = 6;
	public int SEVolume = 6;
	public int VoiceVolume = 6;
	/// <summary>1 once the age has been registered.</summary>
	public int AgeRegisterDone = 0;
	/// <summary>未送信の課金 (shop/purchase が失敗したまま残った購入)</summary>
	public string PurchaseProductId = string.Empty;
	public string PurchaseReceipt = string.Empty;
	public string PurchaseSignature = string.Empty;

	//-------------------------------------
	// サーバーの状態
	//-------------------------------------
	public ProfileInfo Profile = new ProfileInfo();
	public ResourceInfo Resource = new ResourceInfo();
	public List<ItemInfo> ItemInfo = new List<ItemInfo>();
	public List<StoryInfo> StoryInfo = new List<StoryInfo>();
	public List<GalleryInfo> GalleryInfo = new List<GalleryInfo>();
	public List<NoticeInfo> NoticeInfo = new List<NoticeInfo>();
	public List<PresentInfo> PresentInfo = new List<PresentInfo>();
	/// <summary>おすすめユーザー (user/profile の recommendUsers)</summary>
	public List<OtherProfileInfo> OtherProfileInfo = new List<OtherProfileInfo>();
	public EventScoreInfo EventScoreInfo = new EventScoreInfo();
	public int PresentCount = 0;
	public int NoticeCount = 0;
	public int FriendReceiveCount = 0;

	/// <summary>カード保管枠数</summary>
	public int CardBoxMax
	{
		// Read straight from Profile, so unlike the limits below it does not wait on the master
		// data.
		get { return Profile.boxSize; }
	}

	/// <summary>The limits below come from the master row of the current rank, and are 0 without one.</summary>
	public int StaminaMax
	{
		get { MasterUserRank mr = GetRank(); return (mr != null) ? mr.stamina : 0; }
	}

	public int ExperienceMax
	{
		get { MasterUserRank mr = GetRank(); return (mr != null) ? mr.exp : 0; }
	}

	public int FriendMax
	{
		get { MasterUserRank mr = GetRank(); return (mr != null) ? mr.friend_max : 0; }
	}

	private MasterUserRank GetRank()
	{
		WebMasterData md = WebMasterData.Instance;
		// Before the master data is received this gives null without a lookup. List.Find returns
		// the first row whose rank matches, or null if none does. For example, rank 12 with no row
		// for 12 makes StaminaMax, ExperienceMax and FriendMax all 0.
		return md.IsRecv ? md.Master.masterUserRank.Find(dt => dt.rank == Resource.rank) : null;
	}
}
