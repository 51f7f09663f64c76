namespace net
{
	/// <summary>
	/// ログインボーナス報酬情報
	/// </summary>
	[System.Serializable]
	public class MasterLoginBonusReward
	{
		/// <summary>
		/// ログインボーナスID
		/// </summary>
		public string login_bonus_id;
		/// <summary>
		/// ログイン日数
		/// </summary>
		public int count;
		/// <summary>
		/// アイテム種類
		/// </summary>
		public int item_type;
		/// <summary>
		/// アイテムID
		/// </summary>
		public string item_id;
		/// <summary>
		/// 個数
		/// </summary>
		public int item_count;
		/// <summary>
		/// Used by JsonUtility; the field names are the JSON keys.
		/// </summary>
		public MasterLoginBonusReward()
		{
		}

		public override string ToString()
		{
			return UnityEngine.JsonUtility.ToJson(this);
		}
	}
}
