namespace net
{
	/// <summary>
	/// チーム名情報
	/// </summary>
	[System.Serializable]
	public class MasterTeamName
	{
		/// <summary>
		/// チーム名
		/// </summary>
		public string name;
		/// <summary>
		/// 判定種類 (0:どれにも当てはまらない時)
		/// </summary>
		public int id_type;
		/// <summary>
		/// メンバーID1
		/// </summary>
		public string member1_id;
		/// <summary>
		/// メンバーID2
		/// </summary>
		public string member2_id;
		/// <summary>
		/// メンバーID3
		/// </summary>
		public string member3_id;
		/// <summary>
		/// Used by JsonUtility; the field names are the JSON keys.
		/// </summary>
		public MasterTeamName()
		{
		}

		public override string ToString()
		{
			return UnityEngine.JsonUtility.ToJson(this);
		}
	}
}
