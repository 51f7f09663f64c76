/*
 * Holds the client's shared web state in static fields and wraps HTTP traffic to the game server.
 * DownloadBaseUrl fetches a JSON config and stores it. From then on IsInitialized is true and the
 * URL getters read the chosen entry of its servers array; before that, GetBaseUrl falls back to a
 * fixed table. CallApiAsOneceObservable posts a request to GetBaseUrl plus a path, keeps the
 * session id and server time from each reply, and turns nonzero status codes into exceptions.
 * Initialize and Terminate load and save the request counter in PlayerPrefs.
 */
using System.Collections.Generic;

using UnityEngine;

using UniRx;

using LitJson;
using System;
using sspackage;

namespace drop
{

	public class Web
	{
		/// <summary>
		/// Guards only Initialize and Terminate; IsInitialized does not read it.
		/// </summary>
		static bool initialized;

		static string deviceID;
		static string sessionId;
		/// <summary>
		/// Counter handed out by CreateRequestId and kept across runs under prefskey_requestId.
		/// </summary>
		static int requestId;
		static int assetVersion;
		static int masterVersion;

		/// <summary>
		/// Raw config text; IsInitialized tests whether it is non-empty.
		/// </summary>
		static string urlJson;
		static JsonData configJson;
		/// <summary>
		/// Index into the config's servers array, used by every URL getter; only DownloadBaseUrl
		/// sets it.
		/// </summary>
		static int baseUrlIndex;
		/// <summary>
		/// When set, the next CreateRequestId returns the current id again instead of advancing.
		/// </summary>
		static bool retryMode;
		static readonly string prefskey_requestId = "web.requestId";

		//==============================================
		// Method
		//==============================================
		public static void Initialize()
		{
			// Repeat calls keep the in-memory counter rather than reloading it from PlayerPrefs.
			if (initialized)
			{
			}
			else
			{
				requestId = PlayerPrefs.GetInt(prefskey_requestId, 0);
				initialized = true;
			}
		}

		public static void Terminate()
		{
			if (initialized)
			{
				// Saves the counter so that the next run's Initialize resumes numbering after it.
				PlayerPrefs.SetInt(prefskey_requestId, requestId);
				initialized = false;
			}
		}

		public static bool IsInitialized()
		{
			// True once DownloadBaseUrl has stored a reply beginning with '{', whatever the
			// initialized flag says.
			return !string.IsNullOrEmpty(urlJson);
		}

		public static string GetSessionId()
		{
			return sessionId;
		}
		
		public static bool IsRetryMode()
		{
			return retryMode;
		}
		
		public static void SetRetryMode(bool flag = true)
		{
			retryMode = flag;
		}

		public static int CreateRequestId()
		{
			// In retry mode the same id is returned again, e.g. 41 stays 41 for a resent request;
			// otherwise it becomes 42.
			if (!IsRetryMode())
			{
				requestId++;
			}
			// Once the counter reaches 0x70000000 it restarts at 1, so incrementing never reaches
			// int.MaxValue.
			if (requestId >= 0x70000000)
			{
				requestId = 1;
			}
			// Retry mode covers one id only and must be set again before each resend.
			SetRetryMode(false);
			return requestId;
		}

		public static int GetAssetVersion()
		{
			return assetVersion;
		}

		public static void SetAssetVersion(int version)
		{
			assetVersion = version;
		}

		public static int GetMasterVersion()
		{
			return masterVersion;
		}

		public static void SetMasterVersion(int version)
		{
			masterVersion = version;
		}

		// ベースURLをダウンロードする
		public static void DownloadBaseUrl(onComplete callback = null)
		{
			string config_url = "https://asset.puzzle.example/web/config/config_android.json";
			ss_DebugLog.I ("CallDownloadBaseUrl");
			// The method returns after reporting 9001, so the loading screen is not opened and no
			// request is sent.
			if (!IsNetworkReachable())
			{
				if (callback != null)
				{
					callback (AppErrorCode.NETWORK_NOT_REACHABLE_ERROR);
				}
				return;
			}
			// Opened only after the reachability check; both the success and error handlers close
			// it again.
			CommonLoading.Instance.Open (CommonLoading.ScreenType.DATA_COMMUNICATION);

			Dictionary<string,string> headerParam = new Dictionary<string, string>();
			headerParam.Add("Content-Type", "application/json");
			// Failed attempts are resubscribed by Retry(3) before the error handler reports
			// FATAL_ERROR.
			ObservableWWW.Get (config_url).Retry (3).Subscribe (
				(string s) => {
					CommonLoading.Instance.Close (CommonLoading.ScreenType.DATA_COMMUNICATION);
					int err = 0;
					// Only a body starting with '{' is parsed; anything else reports FATAL_ERROR
					// and leaves any earlier config in place.
					if (s[0] == '{') {
						ss_DebugLog.I ("DownloadBaseUrl: url=" + config_url + ", param=" + s);

						urlJson = s;
						configJson = JsonMapper.ToObject (s);

						// A service value other than "ok" reports MAINTENANCE, but the config is
						// still stored and a server still chosen, so the boot title and message
						// getters can read it.
						if (configJson.ContainsKey ("service")) {
							if (configJson ["service"].ToString () != "ok") {
								err = AppErrorCode.MAINTENANCE;
							}
						}

						string serverName = GetServerName ();
						if (configJson.ContainsKey ("servers")) {
							int matchVersionIndex = -1;
							// The last entry whose environment equals GetServerName is chosen, and
							// any entry with version "1000000" overrides it. For example, with
							// servers [prd, stg with version 1000000], baseUrlIndex ends as 1.
							for (int i = 0; i < configJson ["servers"].Count; i++) {
								if (configJson ["servers"] [i] ["environment"].ToString () == serverName) {
									baseUrlIndex = i;
								}

								if (configJson ["servers"] [i] ["version"].ToString () == "1000000") {
									matchVersionIndex = i;
								}
							}

							if (matchVersionIndex >= 0) {
								baseUrlIndex = matchVersionIndex;
							}
						}
					} else {
						err = AppErrorCode.FATAL_ERROR;
					}
					if (callback != null) {
						callback (err);
					}

				},
				(Exception exception) => {
					CommonLoading.Instance.Close (CommonLoading.ScreenType.DATA_COMMUNICATION);
					ss_DebugLog.I ("--- SystemNetworkException:");
					ss_DebugLog.I ("mes=" + exception.Message);
					ss_DebugLog.I (exception.ToString ());
					ss_DebugLog.I ("---");
					if (callback != null) {
						callback (AppErrorCode.FATAL_ERROR);
					}
				}, 
				() => {} // OnCompleted
			);
		}

		public static string GetServerName()
		{
			// Index 9 selects "prd"; the range checks fall back to the first name if the index is
			// out of range.
			string[] list = {"dev0", "dev", "dev2", "dev3", "dev4", "test1", "test2", "req", "stg", "prd" };
			int index = 9;	// prd
			if (index >= list.Length) {
				index = 0;
			} else if (index < 0) {
				index = 0;
			}
			return list[index];
		}

		// サーバーのベースURLを返す
		public static string GetBaseUrl()
		{
			string result;
			// Used only before a config is loaded; the index picks from the fixed table, and entry
			// 1 is used if the index is out of range.
			int DEBUG_SERVER_TYPE = 9;
			if (IsInitialized()) {
				result = configJson ["servers"] [baseUrlIndex] ["url"].ToString ();
			} else {
				// 開発・検証の時は1回目のWebAPI通信時にベースURLがないので、このようにする。
				string[] urls = {"http://dev0.drop.studio.example",
					"http://dev.drop.studio.example",
					"http://dev2.drop.studio.example",
					"http://dev3.drop.studio.example",
					"http://dev.drop.studio.example",
					"http://test1.drop.studio.example",
					"http://test2.drop.studio.example",
					"http://req.drop.studio.example",
					"http://staging.drop.studio.example",
	                "http://staging.drop.studio.example"};

				if (DEBUG_SERVER_TYPE >= urls.Length) {
					DEBUG_SERVER_TYPE = 1;
				}
				result = urls[DEBUG_SERVER_TYPE];
			}

			return result;
		}

		// サーバーのアセットのベースURLを返す
		public static string GetAssetBundleBaseUrl()
		{
			// Stays empty until DownloadBaseUrl has loaded a config, so callers must check for an
			// empty result.
			string result = string.Empty;
			if (IsInitialized()) {
				result = configJson ["servers"] [baseUrlIndex] ["abUrl"].ToString ();
			} else {
			}
			return result;
		}

		// サーバーのWebのベースURLを返す
		public static string GetWebBaseUrl()
		{
			// Like the asset URL, this is empty before a config is loaded.
			string result = string.Empty;
			if (IsInitialized()) {
				result = configJson ["servers"] [baseUrlIndex] ["webUrl"].ToString ();
			} else {
			}

			return result;
		}

		// 起動に失敗した時の見出しを返す
		public static string GetBootTitle()
		{
			string result = string.Empty;
			// Empty when no config is loaded or the key is absent, so callers can tell whether the
			// server sent a text.
			if (IsInitialized () && configJson.ContainsKey ("title")) {
				result = configJson ["title"].ToString ();
			}
			return result;
		}

		// 起動に失敗した時のメッセージを返す
		public static string GetBootMessage()
		{
			string result = string.Empty;
			if (IsInitialized () && configJson.ContainsKey ("message")) {
				result = configJson ["message"].ToString ();
			}
			return result;
		}

		// アプリストアのURLを返す
		public static string GetAppDlUrl()
		{
			string result = string.Empty;
			if (IsInitialized () && configJson.ContainsKey ("appDlUrl")) {
				result = configJson ["appDlUrl"].ToString ();
			}
			return result;
		}

		// アプリ評価のURLを返す
		public static string GetAppReviewUrl()
		{
			string result = string.Empty;
			if (IsInitialized () && configJson.ContainsKey ("appReviewUrl")) {
				result = configJson ["appReviewUrl"].ToString ();
			}
			return result;
		}

		public static string GetAndroidId()
		{
			// Reads Settings.Secure.getString(resolver, ANDROID_ID) through the current activity's
			// content resolver; each Java handle is released by its using block.
			using (AndroidJavaClass clsUnity = new AndroidJavaClass ("com.unity3d.player.UnityPlayer"))
			using (AndroidJavaObject objActivity = clsUnity.GetStatic<AndroidJavaObject>("currentActivity"))
			using (AndroidJavaObject objResolver = objActivity.Call<AndroidJavaObject>("getContentResolver"))
			using (AndroidJavaClass clsSecure = new AndroidJavaClass ("android.provider.Settings$Secure"))
			{
 				string ANDROID_ID = clsSecure.GetStatic<string>("ANDROID_ID");
				string androidId = clsSecure.CallStatic<string>("getString", objResolver, ANDROID_ID);
				return androidId;
			}
		}

		// パーミッションチェック
		public static bool CheckSelfPermission(string permission)
		{
			using (AndroidJavaClass clsUnity = new AndroidJavaClass ("com.unity3d.player.UnityPlayer"))
			using (AndroidJavaObject objActivity = clsUnity.GetStatic<AndroidJavaObject>("currentActivity"))
			using (AndroidJavaClass clsContextCompat = new AndroidJavaClass ("android.support.v4.content.ContextCompat"))
			{
				// The Android result is 0 (PERMISSION_GRANTED) when the permission is held; any
				// other value gives false.
				int result = clsContextCompat.CallStatic<int>("checkSelfPermission", objActivity, permission);
				if (result == 0) { // 許可あり
					return true;
				}
			}
			return false;
		}

		//==============================================
		// GameAPI
		//==============================================
		public static string GetDeviceToken()
		{
			// Cached only after a non-empty id is read; an empty result is not kept, so the next
			// call asks Android again.
			if (string.IsNullOrEmpty(deviceID)) {
				string uniqueID = GetAndroidId();
				if (!string.IsNullOrEmpty(uniqueID)) {
					deviceID = uniqueID;
				}
				ss_DebugLog.I ("-- DeviceToken = " + uniqueID);
			}
			return deviceID;
		}
		/// <summary>
		/// Serializes data right away, but the POST is made only when the returned observable is
		/// subscribed.
		/// </summary>
		public static UniRx.IObservable<TO> CallApiAsOneceObservable<TI, TO>(string path, TI data) 
			where TI: RequestBaseAnonymous
			where TO: ResponseBase
		{
			Dictionary<string, string> headerParam = new Dictionary<string, string>(); 
			headerParam.Add("Content-Type", "application/json");

			string url = sspackage.StringHelper.JoinPath(GetBaseUrl(), path);
			// init runs before serialization so that its changes to data appear in the body.
			data.init();
			string body = JsonUtility.ToJson(data);
			ss_DebugLog.I("CallAPI: url=" + url);
			ss_DebugLog.I(" -param=" + body);
			byte[] postData = System.Text.Encoding.UTF8.GetBytes(body);
			UniRx.IObservable<TO> result = null;

			// start HTTP処理（ここから）
			// レスポンス待ち。
			// HTTPリクエストが完了するまで、Observableは待つ
			result = Observable.Select(ObservableWWW.Post(url, postData, headerParam).Retry(3), (string s) =>
			{
				ss_DebugLog.I("APIResponse: url=" + url);
				ss_DebugLog.I(" -result=" + s);
				TO response = JsonUtility.FromJson<TO>(s);

				// The session id and server time are taken from every parsed reply, even one whose
				// status code later throws.
				if (StringHelper.IsEmpty(response.sessionId) == false)
				{
					sessionId = response.sessionId;
				}

				if (response.time != 0L)
				{
					DateTimeHelper.RegisterServerTime(response.time);
				}

				// Codes below 100000 become SystemNetworkException with the server message, and
				// larger ones become AppException, e.g. 500 and 100001. Subscribers receive either
				// one through OnError.
				if (response.statusCode != 0)
				{
					if (response.statusCode < 100000)
					{
						throw new SystemNetworkException(response.statusCode, response.errMessage);
					}
					else
					{
						throw new AppException(response.statusCode);
					}
				}

				return response;
			});
			// HTTPリクエストの待ちいれ処理（ここまで）

			return result;
		}

		public static bool IsNetworkReachable()
		{
			// Only NotReachable counts as offline; carrier and local-network reachability both
			// return true.
			if (Application.internetReachability == NetworkReachability.NotReachable) {
				ss_DebugLog.I ("NetworkReachability.NotReachable");
				return false;
			}
			return true;
		}
	}
}
