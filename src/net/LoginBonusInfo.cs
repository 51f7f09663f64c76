namespace net
{
	/// <summary>
	/// ログインボーナス情報
	/// </summary>
	[System.Serializable]
	public class LoginBonusInfo
	{
		/// <summary>
		/// ログインボーナスID
		/// </summary>
		public string loginBonusId;
		/// <summary>
		/// ログイン回数
		/// </summary>
		public int loginCount;
		/// <summary>
		/// アイテムタイプ
		/// </summary>
		public int itemType;
		/// <summary>
		/// アイテムID
		/// </summary>
		public string itemId;
		/// <summary>
		/// 個数
		/// </summary>
		public int count;
		/// <summary>
		/// Used by JsonUtility; every field stays at its default value until the JSON is applied.
		/// </summary>
		public LoginBonusInfo()
		{
		}

		/// <summary>
		/// The argument order must follow the field order: id, login count, item type, item id and
		/// count.
		/// </summary>
		public LoginBonusInfo(string loginBonusId, int loginCount, int itemType, string itemId, int count)
		{
			this.loginBonusId = loginBonusId;
			this.loginCount = loginCount;
			this.itemType = itemType;
			this.itemId = itemId;
			this.count = count;
		}

		/// <summary>
		/// Prints the record as JSON for logging.
		/// </summary>
		public override string ToString()
		{
			return UnityEngine.JsonUtility.ToJson(this);
		}
	}
}
