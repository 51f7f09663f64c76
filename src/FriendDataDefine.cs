/// <summary>
/// ともだちデータ定義
/// </summary>
public class FriendDataDefine
{
	/// <summary>OtherProfileInfo.friendState</summary>
	public enum StatusType
	{
		NoRelation = 0,		// 関係なし
		Applied = 1,		// 申請を出している
		Requesting = 2,		// 申請を受けている (FriendData counts these as received)
		Friend = 3,			// ともだち
	}
}
