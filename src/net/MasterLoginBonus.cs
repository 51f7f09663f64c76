namespace net
{
	/// <summary>
	/// ログインボーナス情報
	/// </summary>
	[System.Serializable]
	public class MasterLoginBonus
	{
		/// <summary>
		/// ログインボーナスID
		/// </summary>
		public string id;
		/// <summary>
		/// ボーナス種類 (1:通常)
		/// </summary>
		public int bonus_type;
		/// <summary>
		/// 背景画像名
		/// </summary>
		public string image_path;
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
		/// Used by JsonUtility; the field names are the JSON keys.
		/// </summary>
		public MasterLoginBonus()
		{
		}

		public override string ToString()
		{
			return UnityEngine.JsonUtility.ToJson(this);
		}
	}
}
