/// <summary>
/// ともだちデータ定義
/// </summary>
public class FriendDataDefine
{
	/// <summary>OtherProfileInfo.friendState</summary>
	public enum StatusType
	{
		NoRelation = 0,		// 関係なし
		Requesting = 1,		// 申請を出している
		Applied = 2,		// 申請を受けている
		Friend = 3,			// ともだち
	}
}
