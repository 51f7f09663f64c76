/*
 * Request bodies for fetching master data, the user's home data and sending a crash report,
 * written as JSON by ToString.
 */
using System;

namespace net
{

// リクエストデータ

	[Serializable]
	public class RequestMasterGetList : drop.RequestBase
	{
		public RequestMasterGetList()
		{
		}

		public override string ToString()
		{
			return UnityEngine.JsonUtility.ToJson(this);
		}
	}

	[Serializable]
	public class RequestUserHome : drop.RequestBase
	{
		public RequestUserHome()
		{
		}

		public override string ToString()
		{
			return UnityEngine.JsonUtility.ToJson(this);
		}
	}

	[Serializable]
	public class RequestReportCrashLog : drop.RequestBase
	{
		/// <summary>
		/// The whole report travels as one JSON string value.
		/// </summary>
		public string report;

		public RequestReportCrashLog()
		{
		}

		public override string ToString()
		{
			return UnityEngine.JsonUtility.ToJson(this);
		}
	}

}
