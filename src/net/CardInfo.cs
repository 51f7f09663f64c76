namespace net
{
	/// <summary>
	/// カード情報
	/// </summary>
	[System.Serializable]
	public class CardInfo
	{
		/// <summary>
		/// 所有カードUID
		/// </summary>
		public long uid;
		/// <summary>
		/// カードID
		/// </summary>
		public string cardId;
		/// <summary>
		/// カード現レベル
		/// </summary>
		public int level;
		/// <summary>
		/// カード現経験値
		/// </summary>
		public int exp;
		/// <summary>
		/// 運量ポイント
		/// </summary>
		public int luckPoint;
		/// <summary>
		/// お気に入り
		/// </summary>
		public int favorite;
		/// <summary>
		/// NEW！フラグ
		/// </summary>
		public int isNew;
		/// <summary>
		/// Used by JsonUtility; every field keeps its default value until the JSON is applied.
		/// </summary>
		public CardInfo()
		{
		}

		/// <summary>
		/// Flags such as favorite and isNew are ints rather than bools, matching the server
		/// payload.
		/// </summary>
		public CardInfo(long uid, string cardId, int level, int exp, int luckPoint, int favorite, int isNew)
		{
			this.uid = uid;
			this.cardId = cardId;
			this.level = level;
			this.exp = exp;
			this.luckPoint = luckPoint;
			this.favorite = favorite;
			this.isNew = isNew;
		}

		/// <summary>
		/// Prints the record as JSON, which is useful for logging.
		/// </summary>
		public override string ToString()
		{
			return UnityEngine.JsonUtility.ToJson(this);
		}
	}
}
