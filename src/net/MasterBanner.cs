namespace net
{
	/// <summary>
	/// バナー情報
	/// </summary>
	[System.Serializable]
	public class MasterBanner
	{
		/// <summary>
		/// バナーID
		/// </summary>
		public string id;
		/// <summary>
		/// バナー名称
		/// </summary>
		public string title;
		/// <summary>
		/// バナー画像名
		/// </summary>
		public string image_path;
		/// <summary>
		/// バナータイプ
		/// </summary>
		public int banner_type;
		/// <summary>
		/// 遷移ID
		/// </summary>
		public int transition_id;
		/// <summary>
		/// 表示順
		/// </summary>
		public int display_order;
		/// <summary>
		/// 表示開始日時
		/// </summary>
		public string open_at;
		/// <summary>
		/// 表示終了日時
		/// </summary>
		public string close_at;
		/// <summary>
		/// データタイプ
		/// </summary>
		public int data_type;
		/// <summary>
		/// Used by JsonUtility. The field names use snake_case to match the master-data keys, so
		/// renaming a field breaks deserialization.
		/// </summary>
		public MasterBanner()
		{
		}

		/// <summary>
		/// open_at and close_at are kept as raw strings; nothing here parses them.
		/// </summary>
		public MasterBanner(string id, string title, string image_path, int banner_type, int transition_id, int display_order, string open_at, string close_at, int data_type)
		{
			this.id = id;
			this.title = title;
			this.image_path = image_path;
			this.banner_type = banner_type;
			this.transition_id = transition_id;
			this.display_order = display_order;
			this.open_at = open_at;
			this.close_at = close_at;
			this.data_type = data_type;
		}

		/// <summary>
		/// Prints the record as JSON, with the same snake_case keys that are read.
		/// </summary>
		public override string ToString()
		{
			return UnityEngine.JsonUtility.ToJson(this);
		}
	}
}
