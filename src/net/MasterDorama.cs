namespace net
{
	/// <summary>
	/// ドラマ情報
	/// </summary>
	[System.Serializable]
	public class MasterDorama
	{
		/// <summary>
		/// ドラマID
		/// </summary>
		public string id;
		/// <summary>
		/// ドラマ名
		/// </summary>
		public string name;
		/// <summary>
		/// 説明文
		/// </summary>
		public string description;
		/// <summary>
		/// 効果タイプID
		/// </summary>
		public int type_id;
		/// <summary>
		/// 効果時間（ｍｓ）
		/// </summary>
		public int duration_time;
		/// <summary>
		/// 効果量
		/// </summary>
		public int value;
		/// <summary>
		/// 属性色
		/// </summary>
		public int attribute;
		/// <summary>
		/// 所得軸
		/// </summary>
		public int axis;
		/// <summary>
		/// 横揃え判定広さ
		/// </summary>
		public int range_x;
		/// <summary>
		/// 縦揃え判定広さ
		/// </summary>
		public int range_y;
		/// <summary>
		/// 消去範囲
		/// </summary>
		public int alldel;
		/// <summary>
		/// 白色効果タイプ
		/// </summary>
		public int whiteeffect_type;
		/// <summary>
		/// 白色効果量
		/// </summary>
		public int whiteeffect_value;
		/// <summary>
		/// キャラ発生個数１
		/// </summary>
		public int chara_piece1;
		/// <summary>
		/// キャラ発生個数２
		/// </summary>
		public int chara_piece2;
		/// <summary>
		/// キャラ発生個数３
		/// </summary>
		public int chara_piece3;
		/// <summary>
		/// キャラ発生個数４
		/// </summary>
		public int chara_piece4;
		/// <summary>
		/// キャラ発生個数５
		/// </summary>
		public int chara_piece5;
		/// <summary>
		/// キャラ発生個数６
		/// </summary>
		public int chara_piece6;
		/// <summary>
		/// 報酬フラグ
		/// </summary>
		public int has_reward;
		/// <summary>
		/// データタイプ
		/// </summary>
		public int data_type;
		/// <summary>
		/// Used by JsonUtility. The field names are JSON keys.
		/// </summary>
		public MasterDorama()
		{
		}

		/// <summary>
		/// Most arguments are ints in a long positional run, so a mistake in the order is not
		/// caught by the compiler. The order is type, duration, value, attribute, axis, range x and
		/// y, alldel, white effect type and value, the six chara_piece counts, has_reward, then
		/// data_type.
		/// </summary>
		public MasterDorama(string id, string name, string description, int type_id, int duration_time, int value, int attribute, int axis, int range_x, int range_y, int alldel, int whiteeffect_type, int whiteeffect_value, int chara_piece1, int chara_piece2, int chara_piece3, int chara_piece4, int chara_piece5, int chara_piece6, int has_reward, int data_type)
		{
			this.id = id;
			this.name = name;
			this.description = description;
			this.type_id = type_id;
			this.duration_time = duration_time;
			this.value = value;
			this.attribute = attribute;
			this.axis = axis;
			this.range_x = range_x;
			this.range_y = range_y;
			this.alldel = alldel;
			this.whiteeffect_type = whiteeffect_type;
			this.whiteeffect_value = whiteeffect_value;
			this.chara_piece1 = chara_piece1;
			this.chara_piece2 = chara_piece2;
			this.chara_piece3 = chara_piece3;
			this.chara_piece4 = chara_piece4;
			this.chara_piece5 = chara_piece5;
			this.chara_piece6 = chara_piece6;
			this.has_reward = has_reward;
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
