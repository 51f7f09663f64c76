namespace net
{
	/// <summary>
	/// ガチャ情報
	/// </summary>
	[System.Serializable]
	public class MasterGacha
	{
		/// <summary>
		/// ガチャID
		/// </summary>
		public string id;
		/// <summary>
		/// ガチャ名
		/// </summary>
		public string name;
		/// <summary>
		/// 説明
		/// </summary>
		public string description;
		/// <summary>
		/// 画像名
		/// </summary>
		public string image_path;
		/// <summary>
		/// 排出割合テキストイメージ名
		/// </summary>
		public string ratio_description;
		/// <summary>
		/// 排出割合バナー画像
		/// </summary>
		public string ratio_image_path;
		/// <summary>
		/// 注意事項テキストイメージ名
		/// </summary>
		public string detail_description;
		/// <summary>
		/// 注意事項バナー画像
		/// </summary>
		public string detail_image_path;
		/// <summary>
		/// 開始日時
		/// </summary>
		public string open_at;
		/// <summary>
		/// 終了日時
		/// </summary>
		public string close_at;
		/// <summary>
		/// 消費アイテムID
		/// </summary>
		public string cost_item_id;
		/// <summary>
		/// 消費アイテム数
		/// </summary>
		public int cost_count;
		/// <summary>
		/// すり抜け等級
		/// </summary>
		public int fixed_rarity;
		/// <summary>
		/// すり抜け個数
		/// </summary>
		public int fixed_count;
		/// <summary>
		/// 報酬プールID
		/// </summary>
		public int lottery_id;
		/// <summary>
		/// 抽選回数
		/// </summary>
		public int draw_count;
		/// <summary>
		/// 消費アイテムタイプ
		/// </summary>
		public int cost_item_type;
		/// <summary>
		/// データタイプ
		/// </summary>
		public int data_type;
		/// <summary>
		/// ガチャグループID
		/// </summary>
		public string group_id;
		/// <summary>
		/// Used by JsonUtility. group_id is the last field, after data_type.
		/// </summary>
		public MasterGacha()
		{
		}

		/// <summary>
		/// The parameters follow field order, with group_id last. The many neighbouring strings and
		/// ints mean a wrong order still compiles. open_at and close_at are raw strings.
		/// </summary>
		public MasterGacha(string id, string name, string description, string image_path, string ratio_description, string ratio_image_path, string detail_description, string detail_image_path, string open_at, string close_at, string cost_item_id, int cost_count, int fixed_rarity, int fixed_count, int lottery_id, int draw_count, int cost_item_type, int data_type, string group_id)
		{
			this.id = id;
			this.name = name;
			this.description = description;
			this.image_path = image_path;
			this.ratio_description = ratio_description;
			this.ratio_image_path = ratio_image_path;
			this.detail_description = detail_description;
			this.detail_image_path = detail_image_path;
			this.open_at = open_at;
			this.close_at = close_at;
			this.cost_item_id = cost_item_id;
			this.cost_count = cost_count;
			this.fixed_rarity = fixed_rarity;
			this.fixed_count = fixed_count;
			this.lottery_id = lottery_id;
			this.draw_count = draw_count;
			this.cost_item_type = cost_item_type;
			this.data_type = data_type;
			this.group_id = group_id;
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
