namespace net
{
	/// <summary>
	/// イベント獲得ポイント情報
	/// </summary>
	[System.Serializable]
	public class EventScoreInfo
	{
		/// <summary>
		/// イベントID
		/// </summary>
		public string eventId;
		/// <summary>
		/// イベント獲得ポイント
		/// </summary>
		public int score;
		/// <summary>
		/// イベント状態
		/// </summary>
		public int state;
		/// <summary>
		/// Used for deserialization; every field starts at its default value.
		/// </summary>
		public EventScoreInfo()
		{
		}

		/// <summary>
		/// Builds a record by hand with the same field values the server would send.
		/// </summary>
		public EventScoreInfo(string eventId, int score, int state)
		{
			this.eventId = eventId;
			this.score = score;
			this.state = state;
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
