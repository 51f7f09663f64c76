namespace net
{
	/// <summary>
	/// アイテム情報
	/// </summary>
	[System.Serializable]
	public class ItemInfo
	{
		/// <summary>
		/// アイテムID
		/// </summary>
		public string itemId;
		/// <summary>
		/// アイテム所有数
		/// </summary>
		public int count;
		/// <summary>
		/// JsonUtility needs a parameterless constructor to deserialize this record.
		/// </summary>
		public ItemInfo()
		{
		}

		public ItemInfo(string itemId, int count)
		{
			this.itemId = itemId;
			this.count = count;
		}

		/// <summary>
		/// Prints the record as JSON, in the same format JsonUtility uses to read it.
		/// </summary>
		public override string ToString()
		{
			return UnityEngine.JsonUtility.ToJson(this);
		}
	}
}
