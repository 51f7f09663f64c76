namespace net
{
	/// <summary>
	/// SPスキル情報
	/// </summary>
	[System.Serializable]
	public class MasterCardSpattack
	{
		/// <summary>
		/// カードID
		/// </summary>
		public string card_id;
		/// <summary>
		/// カード段階
		/// </summary>
		public string stage_id;
		/// <summary>
		/// 効果補正値
		/// </summary>
		public int effect_ratio;
		/// <summary>
		/// データタイプ
		/// </summary>
		public int data_type;
		/// <summary>
		/// Used by JsonUtility. stage_id is a string even though it names a stage.
		/// </summary>
		public MasterCardSpattack()
		{
		}

		/// <summary>
		/// The argument order is card id, stage id, effect ratio and data type.
		/// </summary>
		public MasterCardSpattack(string card_id, string stage_id, int effect_ratio, int data_type)
		{
			this.card_id = card_id;
			this.stage_id = stage_id;
			this.effect_ratio = effect_ratio;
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
