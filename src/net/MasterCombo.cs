namespace net
{
	/// <summary>
	/// コンボ情報
	/// </summary>
	[System.Serializable]
	public class MasterCombo
	{
		/// <summary>
		/// コンボID
		/// </summary>
		public string id;
		/// <summary>
		/// キャラクター１
		/// </summary>
		public string character1_id;
		/// <summary>
		/// キャラクター２
		/// </summary>
		public string character2_id;
		/// <summary>
		/// キャラクター３
		/// </summary>
		public string character3_id;
		/// <summary>
		/// キャラクター４
		/// </summary>
		public string character4_id;
		/// <summary>
		/// キャラクター５
		/// </summary>
		public string character5_id;
		/// <summary>
		/// キャラクター６
		/// </summary>
		public string character6_id;
		/// <summary>
		/// ポイント
		/// </summary>
		public int point;
		/// <summary>
		/// 名称
		/// </summary>
		public string name;
		/// <summary>
		/// データタイプ
		/// </summary>
		public int data_type;
		/// <summary>
		/// Used by JsonUtility. The six character slots map to the JSON keys character1_id to
		/// character6_id.
		/// </summary>
		public MasterCombo()
		{
		}

		/// <summary>
		/// The six character ids are positional and all strings, so a swapped argument compiles
		/// without error. point follows the slots, and name comes after point.
		/// </summary>
		public MasterCombo(string id, string character1_id, string character2_id, string character3_id, string character4_id, string character5_id, string character6_id, int point, string name, int data_type)
		{
			this.id = id;
			this.character1_id = character1_id;
			this.character2_id = character2_id;
			this.character3_id = character3_id;
			this.character4_id = character4_id;
			this.character5_id = character5_id;
			this.character6_id = character6_id;
			this.point = point;
			this.name = name;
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
