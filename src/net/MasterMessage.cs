namespace net
{
	/// <summary>
	/// メッセージ情報
	/// </summary>
	[System.Serializable]
	public class MasterMessage
	{
		/// <summary>
		/// メッセージID (msg_lb_0001 など)
		/// </summary>
		public string id;
		/// <summary>
		/// 文言
		/// </summary>
		public string message;
		/// <summary>
		/// Used by JsonUtility; the field names are the JSON keys.
		/// </summary>
		public MasterMessage()
		{
		}

		public override string ToString()
		{
			return UnityEngine.JsonUtility.ToJson(this);
		}
	}
}
