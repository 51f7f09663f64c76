namespace net
{
	/// <summary>
	/// イベント情報
	/// </summary>
	[System.Serializable]
	public class MasterEvent
	{
		/// <summary>
		/// イベントID
		/// </summary>
		public string id;
		/// <summary>
		/// イベント名
		/// </summary>
		public string name;
		/// <summary>
		/// アクティブフラグ
		/// </summary>
		public int active_flag;
		/// <summary>
		/// 公開待機開始日時
		/// </summary>
		public string announce_at;
		/// <summary>
		/// 公開開始日時
		/// </summary>
		public string open_at;
		/// <summary>
		/// 公開終了日時
		/// </summary>
		public string close_at;
		/// <summary>
		/// 公開完了日時
		/// </summary>
		public string end_at;
		/// <summary>
		/// ホームバナーID
		/// </summary>
		public string home_banner_id;
		/// <summary>
		/// イベント選択バナーID
		/// </summary>
		public string event_select_banner_id;
		/// <summary>
		/// イベントインフォメーションバナーID
		/// </summary>
		public string event_info_banner_id;
		/// <summary>
		/// データタイプ
		/// </summary>
		public int data_type;
		/// <summary>
		/// Used by JsonUtility. The field names are JSON keys.
		/// </summary>
		public MasterEvent()
		{
		}

		/// <summary>
		/// The four time fields follow announce, open, close and end order, all as strings, so
		/// swapped times compile without error.
		/// </summary>
		public MasterEvent(string id, string name, int active_flag, string announce_at, string open_at, string close_at, string end_at, string home_banner_id, string event_select_banner_id, string event_info_banner_id, int data_type)
		{
			this.id = id;
			this.name = name;
			this.active_flag = active_flag;
			this.announce_at = announce_at;
			this.open_at = open_at;
			this.close_at = close_at;
			this.end_at = end_at;
			this.home_banner_id = home_banner_id;
			this.event_select_banner_id = event_select_banner_id;
			this.event_info_banner_id = event_info_banner_id;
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
