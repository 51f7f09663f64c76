namespace net
{
	/// <summary>
	/// スキル情報
	/// </summary>
	[System.Serializable]
	public class MasterSkill
	{
		/// <summary>
		/// スキルID
		/// </summary>
		public string id;
		/// <summary>
		/// スキル種類
		/// </summary>
		public int type_id;
		/// <summary>
		/// 名称
		/// </summary>
		public string name;
		/// <summary>
		/// 説明文
		/// </summary>
		public string description;
		/// <summary>
		/// チャージ率
		/// </summary>
		public int charge_rate;
		/// <summary>
		/// 効果値
		/// </summary>
		public int value;
		/// <summary>
		/// 効果時間
		/// </summary>
		public int duration_time;
		/// <summary>
		/// 範囲X
		/// </summary>
		public int range_x;
		/// <summary>
		/// 範囲Y
		/// </summary>
		public int range_y;
		/// <summary>
		/// キャラクターピース1
		/// </summary>
		public int chara_piece1;
		/// <summary>
		/// キャラクターピース2
		/// </summary>
		public int chara_piece2;
		/// <summary>
		/// キャラクターピース3
		/// </summary>
		public int chara_piece3;
		/// <summary>
		/// キャラクターピース4
		/// </summary>
		public int chara_piece4;
		/// <summary>
		/// キャラクターピース5
		/// </summary>
		public int chara_piece5;
		/// <summary>
		/// キャラクターピース6
		/// </summary>
		public int chara_piece6;
		/// <summary>
		/// スキルID1
		/// </summary>
		public string skill1_id;
		/// <summary>
		/// スキルID2
		/// </summary>
		public string skill2_id;
		/// <summary>
		/// スキルID3
		/// </summary>
		public string skill3_id;
		/// <summary>
		/// スキルID4
		/// </summary>
		public string skill4_id;
		/// <summary>
		/// スキルID5
		/// </summary>
		public string skill5_id;
		/// <summary>
		/// 追加効果種類
		/// </summary>
		public int whiteeffect_type;
		/// <summary>
		/// 追加効果値
		/// </summary>
		public int whiteeffect_value;
		/// <summary>
		/// データタイプ
		/// </summary>
		public int data_type;
		/// <summary>
		/// Used by JsonUtility; the field names are the JSON keys.
		/// </summary>
		public MasterSkill()
		{
		}

		public override string ToString()
		{
			return UnityEngine.JsonUtility.ToJson(this);
		}
	}
}
