namespace net
{
	/// <summary>
	/// イベント報酬情報
	/// </summary>
	[System.Serializable]
	public class MasterEventReward
	{
		/// <summary>
		/// イベントID
		/// </summary>
		public string event_id;
		/// <summary>
		/// 所得ポイント
		/// </summary>
		public int point;
		/// <summary>
		/// 称号ID
		/// </summary>
		public string title_id;
		/// <summary>
		/// アイテムタイプ
		/// </summary>
		public int item_type;
		/// <summary>
		/// アイテムID
		/// </summary>
		public string item_id;
		/// <summary>
		/// アイテム個数
		/// </summary>
		public int item_count;
		/// <summary>
		/// メッセージ
		/// </summary>
		public string message;
		/// <summary>
		/// データタイプ
		/// </summary>
		public int data_type;
		/// <summary>
		/// Used by JsonUtility. The field names must match the master-data keys.
		/// </summary>
		public MasterEventReward()
		{
		}

		/// <summary>
		/// item_type and item_count are both ints in separate positions, so keep the order: point,
		/// title, type, item, count.
		/// </summary>
		public MasterEventReward(string event_id, int point, string title_id, int item_type, string item_id, int item_count, string message, int data_type)
		{
			this.event_id = event_id;
			this.point = point;
			this.title_id = title_id;
			this.item_type = item_type;
			this.item_id = item_id;
			this.item_count = item_count;
			this.message = message;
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
