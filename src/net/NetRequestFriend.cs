/*
 * Request bodies for the friend calls, each a serializable subclass of drop.RequestBase whose
 * ToString writes it as JSON through UnityEngine.JsonUtility, so the public field names below are
 * the JSON keys.
 */
using System;

namespace net
{

// リクエストデータ

	[Serializable]
	public class RequestFriendGetList : drop.RequestBase
	{
		/// <summary>
		/// Carries no fields of its own, so the list call sends only what drop.RequestBase holds.
		/// </summary>
		public RequestFriendGetList()
		{
		}

		public override string ToString()
		{
			// JsonUtility writes the public fields of this object, so renaming a field changes the
			// key the server receives.
			return UnityEngine.JsonUtility.ToJson(this);
		}
	}

	[Serializable]
	public class RequestFriendRequest : drop.RequestBase
	{
		/// <summary>
		/// A long left unset is sent as 0, since JsonUtility writes every public field whether it
		/// was assigned or not.
		/// </summary>
		public long targetUserId;

		public RequestFriendRequest()
		{
		}

		public override string ToString()
		{
			return UnityEngine.JsonUtility.ToJson(this);
		}
	}

	[Serializable]
	public class RequestFriendAccept : drop.RequestBase
	{
		public long targetUserId;

		public RequestFriendAccept()
		{
		}

		public override string ToString()
		{
			return UnityEngine.JsonUtility.ToJson(this);
		}
	}

	[Serializable]
	public class RequestFriendReject : drop.RequestBase
	{
		public long targetUserId;

		public RequestFriendReject()
		{
		}

		public override string ToString()
		{
			return UnityEngine.JsonUtility.ToJson(this);
		}
	}

	[Serializable]
	public class RequestFriendCancel : drop.RequestBase
	{
		public long targetUserId;

		public RequestFriendCancel()
		{
		}

		public override string ToString()
		{
			return UnityEngine.JsonUtility.ToJson(this);
		}
	}

	[Serializable]
	public class RequestFriendDisolve : drop.RequestBase
	{
		public long targetUserId;

		public RequestFriendDisolve()
		{
		}

		public override string ToString()
		{
			return UnityEngine.JsonUtility.ToJson(this);
		}
	}

	[Serializable]
	public class RequestFriendLike : drop.RequestBase
	{
		public long targetUserId;

		public RequestFriendLike()
		{
		}

		public override string ToString()
		{
			return UnityEngine.JsonUtility.ToJson(this);
		}
	}

	[Serializable]
	public class RequestFriendSearch : drop.RequestBase
	{
		/// <summary>
		/// Unlike the other friend calls, search goes by the string user code rather than a numeric
		/// user ID.
		/// </summary>
		public string userCode;

		public RequestFriendSearch()
		{
		}

		public override string ToString()
		{
			return UnityEngine.JsonUtility.ToJson(this);
		}
	}

}
