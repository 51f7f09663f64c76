/*
 * Request bodies for the account calls and the debug login, each derived from
 * drop.RequestBaseAnonymous. Being Serializable, their public fields are written by JsonUtility
 * with the field names as JSON keys. ToString returns that same JSON.
 */
using System;

namespace net
{

// リクエストデータ

	[Serializable]
	public class RequestAccountBoot : drop.RequestBaseAnonymous
	{
		/// <summary>
		/// Sent before any login, so it carries no session id.
		/// </summary>
		public RequestAccountBoot()
		{
		}

		public override string ToString()
		{
			return UnityEngine.JsonUtility.ToJson(this);
		}
	}

	[Serializable]
	public class RequestAccountCreate : drop.RequestBaseAnonymous
	{
		public string uuid;
		public string name;

		public RequestAccountCreate()
		{
		}

		public override string ToString()
		{
			return UnityEngine.JsonUtility.ToJson(this);
		}
	}

	[Serializable]
	public class RequestAccountLogin : drop.RequestBaseAnonymous
	{
		public string uuid;
		/// <summary>
		/// A long, the same type as UserData.AccountId.
		/// </summary>
		public long accountId;
		public string deviceToken;

		/// <summary>
		/// The session id comes back in the reply, so none is sent.
		/// </summary>
		public RequestAccountLogin()
		{
		}

		public override string ToString()
		{
			return UnityEngine.JsonUtility.ToJson(this);
		}
	}

	[Serializable]
	public class RequestAccountInherit : drop.RequestBaseAnonymous
	{
		public string uuid;
		public string inheritCode;

		public RequestAccountInherit()
		{
		}

		public override string ToString()
		{
			return UnityEngine.JsonUtility.ToJson(this);
		}
	}

	[Serializable]
	public class RequestDebugUserLogin : drop.RequestBaseAnonymous
	{
		/// <summary>
		/// WebApiBase.PushTest keeps the login id it sent in UserData.LoginId once the reply has no
		/// error.
		/// </summary>
		public string loginId;

		public RequestDebugUserLogin()
		{
		}

		public override string ToString()
		{
			return UnityEngine.JsonUtility.ToJson(this);
		}
	}

}
