namespace net
{
	/// <summary>
	/// 称号情報
	/// </summary>
	[System.Serializable]
	public class MasterTitle
	{
		/// <summary>
		/// 称号ID
		/// </summary>
		public string id;
		/// <summary>
		/// 画像名
		/// </summary>
		public string image_path;
		/// <summary>
		/// Used by JsonUtility; the field names are the JSON keys.
		/// </summary>
		public MasterTitle()
		{
		}

		public override string ToString()
		{
			return UnityEngine.JsonUtility.ToJson(this);
		}
	}
}
