namespace net
{
	/// <summary>
	/// ステージ条件情報
	/// </summary>
	[System.Serializable]
	public class MasterStageCondition
	{
		/// <summary>
		/// No field of this table is read on the client; its rows arrive with the master list only.
		/// </summary>
		public MasterStageCondition()
		{
		}

		public override string ToString()
		{
			return UnityEngine.JsonUtility.ToJson(this);
		}
	}
}
