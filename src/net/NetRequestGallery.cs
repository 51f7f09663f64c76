/*
 * Request bodies for the two gallery calls, both naming the gallery by its string galleryId and
 * written as JSON by ToString.
 */
using System;

namespace net
{

// リクエストデータ

	[Serializable]
	public class RequestGalleryReceive : drop.RequestBase
	{
		public string galleryId;

		public RequestGalleryReceive()
		{
		}

		public override string ToString()
		{
			return UnityEngine.JsonUtility.ToJson(this);
		}
	}

	[Serializable]
	public class RequestGalleryReceiveReward : drop.RequestBase
	{
		public string galleryId;

		public RequestGalleryReceiveReward()
		{
		}

		public override string ToString()
		{
			return UnityEngine.JsonUtility.ToJson(this);
		}
	}

}
