namespace net
{
	/// <summary>
	/// キャラクター情報
	/// </summary>
	[System.Serializable]
	public class MasterCharacter
	{
		/// <summary>
		/// キャラクターID
		/// </summary>
		public string id;
		/// <summary>
		/// 略称
		/// </summary>
		public string name;
		/// <summary>
		/// ルビ付き略称
		/// </summary>
		public string name_rubi;
		/// <summary>
		/// 画像名
		/// </summary>
		public string image_path;
		/// <summary>
		/// 誕生日
		/// </summary>
		public string birthday;
		/// <summary>
		/// 血液型
		/// </summary>
		public int blood_type;
		/// <summary>
		/// 好きな食べ物
		/// </summary>
		public string food;
		/// <summary>
		/// 好きなブランド
		/// </summary>
		public string brand;
		/// <summary>
		/// お気に入りポイント
		/// </summary>
		public int charm;
		/// <summary>
		/// データタイプ
		/// </summary>
		public int data_type;
		/// <summary>
		/// Used by JsonUtility. The field names are JSON keys, so renaming one silently leaves that
		/// field empty after loading.
		/// </summary>
		public MasterCharacter()
		{
		}

		/// <summary>
		/// birthday is kept as a raw string, and blood_type is an int code that this record does
		/// not interpret.
		/// </summary>
		public MasterCharacter(string id, string name, string name_rubi, string image_path, string birthday, int blood_type, string food, string brand, int charm, int data_type)
		{
			this.id = id;
			this.name = name;
			this.name_rubi = name_rubi;
			this.image_path = image_path;
			this.birthday = birthday;
			this.blood_type = blood_type;
			this.food = food;
			this.brand = brand;
			this.charm = charm;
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
