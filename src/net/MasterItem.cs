namespace net
{
	/// <summary>
	/// アイテム情報
	/// </summary>
	[System.Serializable]
	public class MasterItem
	{
		/// <summary>
		/// アイテムID
		/// </summary>
		public string id;
		/// <summary>
		/// 名称
		/// </summary>
		public string name;
		/// <summary>
		/// メッセージ
		/// </summary>
		public string message;
		/// <summary>
		/// 効果値
		/// </summary>
		public int eff_value;
		/// <summary>
		/// 使用上限値
		/// </summary>
		public int max_use;
		/// <summary>
		/// 所持上限値
		/// </summary>
		public int max_num;
		/// <summary>
		/// 画像名
		/// </summary>
		public string image_path;
		/// <summary>
		/// データタイプ
		/// </summary>
		public int data_type;
		/// <summary>
		/// Used by JsonUtility. The field names must match the master-data keys.
		/// </summary>
		public MasterItem()
		{
		}

		/// <summary>
		/// eff_value, max_use and max_num are adjacent ints, so a wrong order is not caught by the
		/// compiler.
		/// </summary>
		public MasterItem(string id, string name, string message, int eff_value, int max_use, int max_num, string image_path, int data_type)
		{
			this.id = id;
			this.name = name;
			this.message = message;
			this.eff_value = eff_value;
			this.max_use = max_use;
			this.max_num = max_num;
			this.image_path = image_path;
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
