using System.Collections.Generic;

namespace net
{
	/// <summary>
	/// ギャラリー情報
	/// </summary>
	[System.Serializable]
	public class GalleryInfo
	{
		/// <summary>
		/// ギャラリーID
		/// </summary>
		public string galleryId;
		/// <summary>
		/// ギャラリー状態
		/// </summary>
		public int galleryState;
		/// <summary>
		/// 状態一覧
		/// </summary>
		public List<int> states;
		/// <summary>
		/// パーツ状態一覧
		/// </summary>
		public List<int> partsStates;
		/// <summary>
		/// With this constructor the lists stay null until JSON or the caller sets them.
		/// </summary>
		public GalleryInfo()
		{
		}

		/// <summary>
		/// The lists are stored by reference, so later changes by the caller also show up in this
		/// record.
		/// </summary>
		public GalleryInfo(string galleryId, int galleryState, List<int> states, List<int> partsStates)
		{
			this.galleryId = galleryId;
			this.galleryState = galleryState;
			this.states = states;
			this.partsStates = partsStates;
		}

		/// <summary>
		/// Prints the record as JSON; the lists are written as JSON arrays.
		/// </summary>
		public override string ToString()
		{
			return UnityEngine.JsonUtility.ToJson(this);
		}
	}
}
