namespace net
{
	/// <summary>
	/// カード情報
	/// </summary>
	[System.Serializable]
	public class MasterCard
	{
		/// <summary>
		/// カードID
		/// </summary>
		public string id;
		/// <summary>
		/// キャラクターID
		/// </summary>
		public string character_id;
		/// <summary>
		/// 名称
		/// </summary>
		public string name;
		/// <summary>
		/// レアリティ
		/// </summary>
		public int rarity;
		/// <summary>
		/// カード画像名
		/// </summary>
		public string cardimage_path;
		/// <summary>
		/// アイコン画像名
		/// </summary>
		public string iconimage_path;
		/// <summary>
		/// フル画像名
		/// </summary>
		public string fullimage_path;
		/// <summary>
		/// SPカード画像名
		/// </summary>
		public string sp_cardimage_path;
		/// <summary>
		/// SPアイコン画像名
		/// </summary>
		public string sp_iconimage_path;
		/// <summary>
		/// SPフル画像名
		/// </summary>
		public string sp_fullimage_path;
		/// <summary>
		/// セリフ
		/// </summary>
		public string serif;
		/// <summary>
		/// ボイスID
		/// </summary>
		public string voice_id;
		/// <summary>
		/// 魅力度
		/// </summary>
		public int charm;
		/// <summary>
		/// カード種類
		/// </summary>
		public int card_type;
		/// <summary>
		/// 進化種類
		/// </summary>
		public int evolution_type;
		/// <summary>
		/// 進化先カード
		/// </summary>
		public string evolution_card_id;
		/// <summary>
		/// 必要ラブポイント最小値
		/// </summary>
		public int like_point_min;
		/// <summary>
		/// 必要ラブポイント最大値
		/// </summary>
		public int like_point_max;
		/// <summary>
		/// 出現座標
		/// </summary>
		public string coordinate;
		/// <summary>
		/// 得意_キャラクターID1
		/// </summary>
		public string strong1_character_id;
		/// <summary>
		/// 得意_補正値最小値1
		/// </summary>
		public int strong1_value_min;
		/// <summary>
		/// 得意_補正値最大値1
		/// </summary>
		public int strong1_value_max;
		/// <summary>
		/// 得意_キャラクターID２
		/// </summary>
		public string strong2_character_id;
		/// <summary>
		/// 得意_補正値最小値2
		/// </summary>
		public int strong2_value_min;
		/// <summary>
		/// 得意_補正値最大値2
		/// </summary>
		public int strong2_value_max;
		/// <summary>
		/// 得意_キャラクターID３
		/// </summary>
		public string strong3_character_id;
		/// <summary>
		/// 得意_補正値最小値3
		/// </summary>
		public int strong3_value_min;
		/// <summary>
		/// 得意_補正値最大値3
		/// </summary>
		public int strong3_value_max;
		/// <summary>
		/// 得意_キャラクターID4
		/// </summary>
		public string strong4_character_id;
		/// <summary>
		/// 得意_補正値最小値4
		/// </summary>
		public int strong4_value_min;
		/// <summary>
		/// 得意_補正値最大値4
		/// </summary>
		public int strong4_value_max;
		/// <summary>
		/// 得意_キャラクターID5
		/// </summary>
		public string strong5_character_id;
		/// <summary>
		/// 得意_補正値最小値5
		/// </summary>
		public int strong5_value_min;
		/// <summary>
		/// 得意_補値最大値5
		/// </summary>
		public int strong5_value_max;
		/// <summary>
		/// 得意_キャラクターID6
		/// </summary>
		public string strong6_character_id;
		/// <summary>
		/// 得意_補正値最小値6
		/// </summary>
		public int strong6_value_min;
		/// <summary>
		/// 得意_補正値最大値6
		/// </summary>
		public int strong6_value_max;
		/// <summary>
		/// スキルID
		/// </summary>
		public string skill_id;
		/// <summary>
		/// ドラマID
		/// </summary>
		public string dorama_id;
		/// <summary>
		/// 説明文
		/// </summary>
		public string description;
		/// <summary>
		/// 左位置座標X
		/// </summary>
		public int left_position_x;
		/// <summary>
		/// 左位置座標Y
		/// </summary>
		public int left_position_y;
		/// <summary>
		/// 左倍率
		/// </summary>
		public int left_scaling;
		/// <summary>
		/// 中央位置座標X
		/// </summary>
		public int center_position_x;
		/// <summary>
		/// 中央位置座標Y
		/// </summary>
		public int center_position_y;
		/// <summary>
		/// 中央倍率
		/// </summary>
		public int center_scaling;
		/// <summary>
		/// 右位置座標X
		/// </summary>
		public int right_position_x;
		/// <summary>
		/// 右位置座標Y
		/// </summary>
		public int right_position_y;
		/// <summary>
		/// 右倍率
		/// </summary>
		public int right_scaling;
		/// <summary>
		/// 固有位置座標X
		/// </summary>
		public int unique_position_x;
		/// <summary>
		/// 固有位置座標Y
		/// </summary>
		public int unique_position_y;
		/// <summary>
		/// 固有倍率
		/// </summary>
		public int unique_scaling;
		/// <summary>
		/// データタイプ
		/// </summary>
		public int data_type;
		/// <summary>
		/// Used by JsonUtility; every field name must match its master-data key exactly.
		/// </summary>
		public MasterCard()
		{
		}

		/// <summary>
		/// The arguments follow the field order exactly, and many neighbouring parameters share a
		/// type, so swapped arguments would compile without any error. The six strongN groups each
		/// take a character id followed by a minimum value and a maximum value, and this pattern
		/// repeats for slots 1 to 6. The four position groups (left, center, right, unique) each
		/// take x, y and a scaling value, in that order. Check every call site against this order
		/// whenever a field is added, removed or moved. Field names are also JSON keys, so a rename
		/// here would silently leave the renamed field at its default when the master data is
		/// loaded.
		/// </summary>
		public MasterCard(string id, string character_id, string name, int rarity, string cardimage_path, string iconimage_path, string fullimage_path, string sp_cardimage_path, string sp_iconimage_path, string sp_fullimage_path, string serif, string voice_id, int charm, int card_type, int evolution_type, string evolution_card_id, int like_point_min, int like_point_max, string coordinate, string strong1_character_id, int strong1_value_min, int strong1_value_max, string strong2_character_id, int strong2_value_min, int strong2_value_max, string strong3_character_id, int strong3_value_min, int strong3_value_max, string strong4_character_id, int strong4_value_min, int strong4_value_max, string strong5_character_id, int strong5_value_min, int strong5_value_max, string strong6_character_id, int strong6_value_min, int strong6_value_max, string skill_id, string dorama_id, string description, int left_position_x, int left_position_y, int left_scaling, int center_position_x, int center_position_y, int center_scaling, int right_position_x, int right_position_y, int right_scaling, int unique_position_x, int unique_position_y, int unique_scaling, int data_type)
		{
			this.id = id;
			this.character_id = character_id;
			this.name = name;
			this.rarity = rarity;
			this.cardimage_path = cardimage_path;
			this.iconimage_path = iconimage_path;
			this.fullimage_path = fullimage_path;
			this.sp_cardimage_path = sp_cardimage_path;
			this.sp_iconimage_path = sp_iconimage_path;
			this.sp_fullimage_path = sp_fullimage_path;
			this.serif = serif;
			this.voice_id = voice_id;
			this.charm = charm;
			this.card_type = card_type;
			this.evolution_type = evolution_type;
			this.evolution_card_id = evolution_card_id;
			this.like_point_min = like_point_min;
			this.like_point_max = like_point_max;
			this.coordinate = coordinate;
			this.strong1_character_id = strong1_character_id;
			this.strong1_value_min = strong1_value_min;
			this.strong1_value_max = strong1_value_max;
			this.strong2_character_id = strong2_character_id;
			this.strong2_value_min = strong2_value_min;
			this.strong2_value_max = strong2_value_max;
			this.strong3_character_id = strong3_character_id;
			this.strong3_value_min = strong3_value_min;
			this.strong3_value_max = strong3_value_max;
			this.strong4_character_id = strong4_character_id;
			this.strong4_value_min = strong4_value_min;
			this.strong4_value_max = strong4_value_max;
			this.strong5_character_id = strong5_character_id;
			this.strong5_value_min = strong5_value_min;
			this.strong5_value_max = strong5_value_max;
			this.strong6_character_id = strong6_character_id;
			this.strong6_value_min = strong6_value_min;
			this.strong6_value_max = strong6_value_max;
			this.skill_id = skill_id;
			this.dorama_id = dorama_id;
			this.description = description;
			this.left_position_x = left_position_x;
			this.left_position_y = left_position_y;
			this.left_scaling = left_scaling;
			this.center_position_x = center_position_x;
			this.center_position_y = center_position_y;
			this.center_scaling = center_scaling;
			this.right_position_x = right_position_x;
			this.right_position_y = right_position_y;
			this.right_scaling = right_scaling;
			this.unique_position_x = unique_position_x;
			this.unique_position_y = unique_position_y;
			this.unique_scaling = unique_scaling;
			this.data_type = data_type;
		}

		/// <summary>
		/// Prints the whole record as JSON, which is useful when comparing it with the master data.
		/// </summary>
		public override string ToString()
		{
			return UnityEngine.JsonUtility.ToJson(this);
		}
	}
}
