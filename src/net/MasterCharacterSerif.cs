namespace net
{
	/// <summary>
	/// キャラクターセリフ情報
	/// </summary>
	[System.Serializable]
	public class MasterCharacterSerif
	{
		/// <summary>
		/// キャラクターID
		/// </summary>
		public string character_id;
		/// <summary>
		/// セリフ種類
		/// </summary>
		public int serif_type;
		/// <summary>
		/// 重み
		/// </summary>
		public int weight;
		/// <summary>
		/// メッセージ
		/// </summary>
		public string message;
		/// <summary>
		/// ボイスID
		/// </summary>
		public string voice_id;
		/// <summary>
		/// 開始日時
		/// </summary>
		public string open_at;
		/// <summary>
		/// 終了日時
		/// </summary>
		public string close_at;
		/// <summary>
		/// データタイプ
		/// </summary>
		public int data_type;
		/// <summary>
		/// Used by JsonUtility. The field names must match the master-data keys.
		/// </summary>
		public MasterCharacterSerif()
		{
		}

		/// <summary>
		/// The argument order is character, type, weight, message, voice, open time, close time and
		/// data type. weight and serif_type are both ints, so swapping them still compiles.
		/// </summary>
		public MasterCharacterSerif(string character_id, int serif_type, int weight, string message, string voice_id, string open_at, string close_at, int data_type)
		{
			this.character_id = character_id;
			this.serif_type = serif_type;
			this.weight = weight;
			this.message = message;
			this.voice_id = voice_id;
			this.open_at = open_at;
			this.close_at = close_at;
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
