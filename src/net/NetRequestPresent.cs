/*
 * Request bodies for listing presents and receiving them, written as JSON by ToString.
 */
using System;
using System.Collections.Generic;

namespace net
{

// リクエストデータ

	[Serializable]
	public class RequestPresentGetList : drop.RequestBase
	{
		public RequestPresentGetList()
		{
		}

		public override string ToString()
		{
			return UnityEngine.JsonUtility.ToJson(this);
		}
	}

	[Serializable]
	public class RequestPresentReceive : drop.RequestBase
	{
		/// <summary>
		/// JsonUtility writes this list as a JSON array of IDs, so several presents go in one
		/// request.
		/// </summary>
		public List<long> presentIds;

		public RequestPresentReceive()
		{
		}

		public override string ToString()
		{
			return UnityEngine.JsonUtility.ToJson(this);
		}
	}

}
