namespace net
{
	/// <summary>
	/// プロフィール情報
	/// </summary>
	[System.Serializable]
	public class ProfileInfo
	{
		/// <summary>
		/// ユーザーコード
		/// </summary>
		public string userCode;
		/// <summary>
		/// 名前
		/// </summary>
		public string name;
		/// <summary>
		/// 称号ID
		/// </summary>
		public string titleId;
		/// <summary>
		/// チュートリアル進行ステップ
		/// </summary>
		public int stepId;
		/// <summary>
		/// カード保管枠数
		/// </summary>
		public int boxSize;
		/// <summary>
		/// Used by JsonUtility; the field names are the JSON keys.
		/// </summary>
		public ProfileInfo()
		{
		}

		public override string ToString()
		{
			return UnityEngine.JsonUtility.ToJson(this);
		}
	}
}
