namespace net
{
	/// <summary>
	/// カード進化情報
	/// </summary>
	[System.Serializable]
	public class MasterEvolution
	{
		/// <summary>
		/// カードID
		/// </summary>
		public string card_id;
		/// <summary>
		/// 進化先カード
		/// </summary>
		public string evolution_card_id;
		/// <summary>
		/// 所持品1
		/// </summary>
		public string item1_id;
		/// <summary>
		/// 所持品2
		/// </summary>
		public string item2_id;
		/// <summary>
		/// 所持品3
		/// </summary>
		public string item3_id;
		/// <summary>
		/// 所持品4
		/// </summary>
		public string item4_id;
		/// <summary>
		/// 所持品5
		/// </summary>
		public string item5_id;
		/// <summary>
		/// データタイプ
		/// </summary>
		public int data_type;
		/// <summary>
		/// Used by JsonUtility. The five item slots map to the keys item1_id to item5_id.
		/// </summary>
		public MasterEvolution()
		{
		}

		/// <summary>
		/// The five item ids are positional strings, so swapping two of them compiles without
		/// error.
		/// </summary>
		public MasterEvolution(string card_id, string evolution_card_id, string item1_id, string item2_id, string item3_id, string item4_id, string item5_id, int data_type)
		{
			this.card_id = card_id;
			this.evolution_card_id = evolution_card_id;
			this.item1_id = item1_id;
			this.item2_id = item2_id;
			this.item3_id = item3_id;
			this.item4_id = item4_id;
			this.item5_id = item5_id;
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
