namespace net
{
	/// <summary>
	/// ヘルプ情報
	/// </summary>
	[System.Serializable]
	public class MasterHelp
	{
		/// <summary>
		/// ヘルプID
		/// </summary>
		public string id;
		/// <summary>
		/// 見出し
		/// </summary>
		public string title;
		/// <summary>
		/// URL
		/// </summary>
		public string path;
		/// <summary>
		/// 表示順
		/// </summary>
		public int display_order;
		/// <summary>
		/// データタイプ
		/// </summary>
		public int data_type;
		/// <summary>
		/// Used by JsonUtility. The field names are JSON keys.
		/// </summary>
		public MasterHelp()
		{
		}

		/// <summary>
		/// The argument order is id, title, path, display order and data type.
		/// </summary>
		public MasterHelp(string id, string title, string path, int display_order, int data_type)
		{
			this.id = id;
			this.title = title;
			this.path = path;
			this.display_order = display_order;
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
