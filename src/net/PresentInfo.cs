namespace net
{
	/// <summary>
	/// プレゼント情報
	/// </summary>
	[System.Serializable]
	public class PresentInfo
	{
		/// <summary>
		/// プレゼントID
		/// </summary>
		public long presentId;
		/// <summary>
		/// アイテム種類 (1:アイテム、3:カード)
		/// </summary>
		public int itemType;
		/// <summary>
		/// アイテムID
		/// </summary>
		public string itemId;
		/// <summary>
		/// 個数
		/// </summary>
		public int count;
		/// <summary>
		/// タイトル
		/// </summary>
		public string title;
		/// <summary>
		/// メッセージ
		/// </summary>
		public string message;
		/// <summary>
		/// 受け取り日時 (unixtime)
		/// </summary>
		public long receiveTime;
		/// <summary>
		/// Used by JsonUtility; the field names are the JSON keys.
		/// </summary>
		public PresentInfo()
		{
		}

		public override string ToString()
		{
			return UnityEngine.JsonUtility.ToJson(this);
		}
	}
}
