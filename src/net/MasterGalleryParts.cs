namespace net
{
	/// <summary>
	/// ギャラリーパーツ情報
	/// </summary>
	[System.Serializable]
	public class MasterGalleryParts
	{
		/// <summary>
		/// ギャラリーパーツID
		/// </summary>
		public string id;
		/// <summary>
		/// ギャラリーID
		/// </summary>
		public string gallery_id;
		/// <summary>
		/// 表示順
		/// </summary>
		public int index;
		/// <summary>
		/// 画像
		/// </summary>
		public string image_path;
		/// <summary>
		/// データタイプ
		/// </summary>
		public int data_type;
		/// <summary>
		/// Used by JsonUtility. gallery_id links each part to its MasterGallery.
		/// </summary>
		public MasterGalleryParts()
		{
		}

		/// <summary>
		/// The argument order is part id, then gallery id; both are strings, so a swap is not
		/// caught by the compiler.
		/// </summary>
		public MasterGalleryParts(string id, string gallery_id, int index, string image_path, int data_type)
		{
			this.id = id;
			this.gallery_id = gallery_id;
			this.index = index;
			this.image_path = image_path;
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
