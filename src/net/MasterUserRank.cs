namespace net
{
	/// <summary>
	/// ユーザーランク情報
	/// </summary>
	[System.Serializable]
	public class MasterUserRank
	{
		/// <summary>
		/// ランク
		/// </summary>
		public int rank;
		/// <summary>
		/// 次のランクまでの経験値
		/// </summary>
		public int exp;
		/// <summary>
		/// 最大スタミナ
		/// </summary>
		public int stamina;
		/// <summary>
		/// ともだち上限数
		/// </summary>
		public int friend_max;
		/// <summary>
		/// Used by JsonUtility; the field names are the JSON keys.
		/// </summary>
		public MasterUserRank()
		{
		}

		public override string ToString()
		{
			return UnityEngine.JsonUtility.ToJson(this);
		}
	}
}
