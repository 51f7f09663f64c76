namespace net
{
	/// <summary>
	/// ステージ情報
	/// </summary>
	[System.Serializable]
	public class MasterStage
	{
		/// <summary>
		/// ステージID
		/// </summary>
		public string id;
		/// <summary>
		/// カテゴリー (1:メイン、2:サブ、3:イベント、4:チュートリアル)
		/// </summary>
		public int category;
		/// <summary>
		/// エピソードID
		/// </summary>
		public int episode_id;
		/// <summary>
		/// セクションID
		/// </summary>
		public int section_id;
		/// <summary>
		/// ステージ番号
		/// </summary>
		public int stage_index;
		/// <summary>
		/// 名称
		/// </summary>
		public string name;
		/// <summary>
		/// バナー画像名
		/// </summary>
		public string image_path;
		/// <summary>
		/// ステージ画像名
		/// </summary>
		public string stage_image_path;
		/// <summary>
		/// 難易度
		/// </summary>
		public int difficulty;
		/// <summary>
		/// 消費スタミナ
		/// </summary>
		public int stamina;
		/// <summary>
		/// クリアいいねポイント
		/// </summary>
		public int clear_like_point;
		/// <summary>
		/// 獲得ユーザー経験値
		/// </summary>
		public int user_exp;
		/// <summary>
		/// 初回クリア報酬ID
		/// </summary>
		public string first_gift_id;
		/// <summary>
		/// 初回クリア報酬数
		/// </summary>
		public int first_gift_count;
		/// <summary>
		/// クリア報酬ギャラリーID
		/// </summary>
		public string clear_gift_id;
		/// <summary>
		/// BGM番号
		/// </summary>
		public string bgm_path;
		/// <summary>
		/// パネル_キャラクターID1
		/// </summary>
		public string panel1_character_id;
		/// <summary>
		/// パネル_キャラクターID2
		/// </summary>
		public string panel2_character_id;
		/// <summary>
		/// パネル_キャラクターID3
		/// </summary>
		public string panel3_character_id;
		/// <summary>
		/// パネル_キャラクターID4
		/// </summary>
		public string panel4_character_id;
		/// <summary>
		/// パネル_キャラクターID5
		/// </summary>
		public string panel5_character_id;
		/// <summary>
		/// パネル_キャラクターID6
		/// </summary>
		public string panel6_character_id;
		/// <summary>
		/// パネル_キャラクターID7
		/// </summary>
		public string panel7_character_id;
		/// <summary>
		/// 開放条件文言1
		/// </summary>
		public string condition_message1;
		/// <summary>
		/// 開放条件文言2
		/// </summary>
		public string condition_message2;
		/// <summary>
		/// 開放曜日 (0:指定なし、1:月曜 ... 7:日曜)
		/// </summary>
		public int condition_week;
		/// <summary>
		/// イベントID
		/// </summary>
		public string event_id;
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
		public MasterStage()
		{
		}

		public override string ToString()
		{
			return UnityEngine.JsonUtility.ToJson(this);
		}
	}
}
