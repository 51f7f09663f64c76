namespace net
{
	/// <summary>
	/// レアリティ情報
	/// </summary>
	[System.Serializable]
	public class MasterRarity
	{
		/// <summary>
		/// レアリティ
		/// </summary>
		public int rarity;
		/// <summary>
		/// 最大レベル
		/// </summary>
		public int max_level;
		/// <summary>
		/// 最大運気
		/// </summary>
		public int max_luck_point;
		/// <summary>
		/// 基準経験値
		/// </summary>
		public int base_exp;
		/// <summary>
		/// 特別レッスン経験値
		/// </summary>
		public int sp_exp;
		/// <summary>
		/// 売値
		/// </summary>
		public int price;
		/// <summary>
		/// 進化費用率
		/// </summary>
		public float evolution_cost_rate;
		/// <summary>
		/// Used by JsonUtility; the field names are the JSON keys.
		/// </summary>
		public MasterRarity()
		{
		}

		public override string ToString()
		{
			return UnityEngine.JsonUtility.ToJson(this);
		}
	}
}
