namespace net
{
	/// <summary>
	/// お知らせ情報
	/// </summary>
	[System.Serializable]
	public class NoticeInfo
	{
		/// <summary>
		/// お知らせID
		/// </summary>
		public int noticeId;
		/// <summary>
		/// バナーID
		/// </summary>
		public string bannerId;
		/// <summary>
		/// 表示日時 (unixtime)
		/// </summary>
		public long displayDate;
		/// <summary>
		/// 既読フラグ (1:既読)
		/// </summary>
		public int isRead;
		/// <summary>
		/// Used by JsonUtility; the field names are the JSON keys.
		/// </summary>
		public NoticeInfo()
		{
		}

		public override string ToString()
		{
			return UnityEngine.JsonUtility.ToJson(this);
		}
	}
}
