namespace net
{
	/// <summary>
	/// チュートリアル情報
	/// </summary>
	[System.Serializable]
	public class MasterTutorial
	{
		/// <summary>
		/// No field of this table is read on the client; its rows arrive with the master list only.
		/// </summary>
		public MasterTutorial()
		{
		}

		public override string ToString()
		{
			return UnityEngine.JsonUtility.ToJson(this);
		}
	}
}
