namespace net
{
	/// <summary>
	/// 親愛度情報
	/// </summary>
	[System.Serializable]
	public class MasterFriendly
	{
		/// <summary>
		/// 親愛度最小値
		/// </summary>
		public int min_point;
		/// <summary>
		/// 親愛度最大値
		/// </summary>
		public int max_point;
		/// <summary>
		/// 称号
		/// </summary>
		public string name;
		/// <summary>
		/// カード選択率
		/// </summary>
		public int select_rate;
		/// <summary>
		/// プレゼント選択種類
		/// </summary>
		public int gift_rate;
		/// <summary>
		/// データタイプ
		/// </summary>
		public int data_type;
		/// <summary>
		/// Used by JsonUtility. The field names are JSON keys.
		/// </summary>
		public MasterFriendly()
		{
		}

		/// <summary>
		/// min_point comes before max_point; both are ints, so a swap is not caught by the
		/// compiler.
		/// </summary>
		public MasterFriendly(int min_point, int max_point, string name, int select_rate, int gift_rate, int data_type)
		{
			this.min_point = min_point;
			this.max_point = max_point;
			this.name = name;
			this.select_rate = select_rate;
			this.gift_rate = gift_rate;
			this.data_type = data_type;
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
