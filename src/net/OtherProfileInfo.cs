namespace net
{
	/// <summary>
	/// 他ユーザーのプロフィール情報
	/// </summary>
	[System.Serializable]
	public class OtherProfileInfo
	{
		/// <summary>
		/// ユーザーID
		/// </summary>
		public long userId;
		/// <summary>
		/// 名前
		/// </summary>
		public string name;
		/// <summary>
		/// コメント
		/// </summary>
		public string comment;
		/// <summary>
		/// ともだち状態 (FriendDataDefine.StatusType)
		/// </summary>
		public int friendState;
		/// <summary>
		/// ランク
		/// </summary>
		public int rank;
		/// <summary>
		/// いいねポイント
		/// </summary>
		public int likePoint;
		/// <summary>
		/// リーダーカードID
		/// </summary>
		public string leaderCardId;
		/// <summary>
		/// 称号ID
		/// </summary>
		public string titleId;
		/// <summary>
		/// 最終ログイン日時 (unixtime)
		/// </summary>
		public long loginAt;
		/// <summary>
		/// Used by JsonUtility; the field names are the JSON keys.
		/// </summary>
		public OtherProfileInfo()
		{
		}

		public override string ToString()
		{
			return UnityEngine.JsonUtility.ToJson(this);
		}
	}
}
