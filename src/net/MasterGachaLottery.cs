namespace net
{
	/// <summary>
	/// ガチャ抽選情報
	/// </summary>
	[System.Serializable]
	public class MasterGachaLottery
	{
		/// <summary>
		/// 報酬プールID
		/// </summary>
		public int lottery_id;
		/// <summary>
		/// アイテムID
		/// </summary>
		public string item_id;
		/// <summary>
		/// アイテム等級
		/// </summary>
		public int level;
		/// <summary>
		/// 抽選時の重み
		/// </summary>
		public int lottery_weight;
		/// <summary>
		/// アイテムタイプ
		/// </summary>
		public int item_type;
		/// <summary>
		/// データタイプ
		/// </summary>
		public int data_type;
		/// <summary>
		/// Used by JsonUtility. lottery_id links this row to MasterGacha.lottery_id.
		/// </summary>
		public MasterGachaLottery()
		{
		}

		/// <summary>
		/// level and lottery_weight are both ints in adjacent positions, so keep their order.
		/// </summary>
		public MasterGachaLottery(int lottery_id, string item_id, int level, int lottery_weight, int item_type, int data_type)
		{
			this.lottery_id = lottery_id;
			this.item_id = item_id;
			this.level = level;
			this.lottery_weight = lottery_weight;
			this.item_type = item_type;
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
