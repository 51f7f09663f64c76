namespace net
{
	/// <summary>
	/// 課金商品情報
	/// </summary>
	[System.Serializable]
	public class MasterPurchase
	{
		/// <summary>
		/// 商品ID
		/// </summary>
		public string product_id;
		/// <summary>
		/// 名称
		/// </summary>
		public string name;
		/// <summary>
		/// プラットフォームID
		/// </summary>
		public int platform_id;
		/// <summary>
		/// 金額
		/// </summary>
		public int currency_num;
		/// <summary>
		/// 有償ジュエル数
		/// </summary>
		public int pay_num;
		/// <summary>
		/// 無償ジュエル数
		/// </summary>
		public int free_num;
		/// <summary>
		/// 表示順
		/// </summary>
		public int display_order;
		/// <summary>
		/// データタイプ
		/// </summary>
		public int data_type;
		/// <summary>
		/// Used by JsonUtility; the field names are the JSON keys.
		/// </summary>
		public MasterPurchase()
		{
		}

		public override string ToString()
		{
			return UnityEngine.JsonUtility.ToJson(this);
		}
	}
}
