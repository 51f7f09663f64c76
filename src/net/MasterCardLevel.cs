namespace net
{
	/// <summary>
	/// カードレベル情報
	/// </summary>
	[System.Serializable]
	public class MasterCardLevel
	{
		/// <summary>
		/// 経験値グループ
		/// </summary>
		public int growth_type;
		/// <summary>
		/// カード現レベル
		/// </summary>
		public int level;
		/// <summary>
		/// 次レベルまでに必要な経験値
		/// </summary>
		public int exp;
		/// <summary>
		/// データタイプ
		/// </summary>
		public int data_type;
		/// <summary>
		/// Used by JsonUtility; rows are identified by growth_type together with level.
		/// </summary>
		public MasterCardLevel()
		{
		}

		/// <summary>
		/// The argument order is growth type, level, exp and data type.
		/// </summary>
		public MasterCardLevel(int growth_type, int level, int exp, int data_type)
		{
			this.growth_type = growth_type;
			this.level = level;
			this.exp = exp;
			this.data_type = data_type;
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
