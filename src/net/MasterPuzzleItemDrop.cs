namespace net
{
	/// <summary>
	/// パズルアイテムドロップ情報
	/// </summary>
	[System.Serializable]
	public class MasterPuzzleItemDrop
	{
		/// <summary>
		/// No field of this table is read on the client; its rows arrive with the master list only.
		/// </summary>
		public MasterPuzzleItemDrop()
		{
		}

		public override string ToString()
		{
			return UnityEngine.JsonUtility.ToJson(this);
		}
	}
}
