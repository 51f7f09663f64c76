namespace net
{
	/// <summary>
	/// ギャラリー情報
	/// </summary>
	[System.Serializable]
	public class MasterGallery
	{
		/// <summary>
		/// ギャラリーID
		/// </summary>
		public string id;
		/// <summary>
		/// ギャラリー名
		/// </summary>
		public string name;
		/// <summary>
		/// 一覧画像
		/// </summary>
		public string image_path;
		/// <summary>
		/// 開放番号
		/// </summary>
		public int open_index;
		/// <summary>
		/// 報酬アイテムタイプ
		/// </summary>
		public int item_type;
		/// <summary>
		/// 報酬アイテムID
		/// </summary>
		public string item_id;
		/// <summary>
		/// 報酬アイテム数
		/// </summary>
		public int item_count;
		/// <summary>
		/// データタイプ
		/// </summary>
		public int data_type;
		/// <summary>
		/// Used by JsonUtility. The field names must match the master-data keys.
		/// </summary>
		public MasterGallery()
		{
		}

		/// <summary>
		/// open_index, item_type and item_count are all ints, so the order matters: index, type,
		/// item id, count.
		/// </summary>
		public MasterGallery(string id, string name, string image_path, int open_index, int item_type, string item_id, int item_count, int data_type)
		{
			this.id = id;
			this.name = name;
			this.image_path = image_path;
			this.open_index = open_index;
			this.item_type = item_type;
			this.item_id = item_id;
			this.item_count = item_count;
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
