namespace net
{
	/// <summary>
	/// ゲーム設定
	/// </summary>
	[System.Serializable]
	public class MasterGameConfig
	{
		/// <summary>
		/// 設定名
		/// </summary>
		public string name;
		/// <summary>
		/// 識別名
		/// </summary>
		public string kind;
		/// <summary>
		/// 値
		/// </summary>
		public string value;
		/// <summary>
		/// クライアント表示フラグ
		/// </summary>
		public int client_flg;
		/// <summary>
		/// 詳細説明
		/// </summary>
		public string detail;
		/// <summary>
		/// 開始日時
		/// </summary>
		public string open_at;
		/// <summary>
		/// 終了日時
		/// </summary>
		public string close_at;
		/// <summary>
		/// データタイプ
		/// </summary>
		public int data_type;
		/// <summary>
		/// Used by JsonUtility. value is kept as a string, so callers convert it themselves.
		/// </summary>
		public MasterGameConfig()
		{
		}

		/// <summary>
		/// name, kind and value are adjacent strings, so a swapped order compiles without error.
		/// </summary>
		public MasterGameConfig(string name, string kind, string value, int client_flg, string detail, string open_at, string close_at, int data_type)
		{
			this.name = name;
			this.kind = kind;
			this.value = value;
			this.client_flg = client_flg;
			this.detail = detail;
			this.open_at = open_at;
			this.close_at = close_at;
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
