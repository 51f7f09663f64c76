// Stand-in for the game's server: HTTP on 127.0.0.1 serving the config, the web API and blank pages.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Text.Json;
using System.Threading;
using drop;
using UnityEngine;

namespace GameServer
{
	/// <summary>
	/// A server code for the answer's statusCode.
	/// </summary>
	public class ApiError : Exception
	{
		public int Code;

		public ApiError(int code, string message) : base(message)
		{
			Code = code;
		}
	}

	/// <summary>
	/// Plain stand-in: no password or receipt checks. State lives in memory until Stop.
	/// </summary>
	public partial class Server
	{
		private const string CONFIG_PATH = "/web/config/";
		private const string BLANK_PAGE = "<html><body></body></html>";

		private readonly HttpListener m_listener = new HttpListener();
		private readonly object m_lock = new object();
		private readonly Dictionary<string, Func<string, string>> m_api = new Dictionary<string, Func<string, string>>();
		private readonly Master m_master;
		private Thread m_thread;

		public int Port { get; private set; }

		public string BaseUrl
		{
			get { return "http://127.0.0.1:" + Port; }
		}

		/// <summary>Server time in unix seconds.</summary>
		public static long Now
		{
			get { return DateTimeOffset.UtcNow.ToUnixTimeSeconds(); }
		}

		//----------------------------------------------------------------------
		// start / stop
		//----------------------------------------------------------------------
		private Server(int port)
		{
			Port = port;
			m_master = Master.Load(Path.Combine(AppContext.BaseDirectory, "master.json"));
			RegisterApi();
			CreateSampleUsers();
		}

		public static Server Start(int port)
		{
			Server server = new Server(port);
			server.m_listener.Prefixes.Add(server.BaseUrl + "/");
			server.m_listener.Start();
			server.m_thread = new Thread(server.Listen) { IsBackground = true };
			server.m_thread.Start();
			return server;
		}

		public void Stop()
		{
			m_listener.Stop();
			m_listener.Close();
		}

		private void Listen()
		{
			while (m_listener.IsListening)
			{
				HttpListenerContext context;
				try
				{
					context = m_listener.GetContext();
				}
				catch (Exception)
				{
					return;
				}
				ThreadPool.QueueUserWorkItem(_ => Serve(context));
			}
		}

		//----------------------------------------------------------------------
		// requests
		//----------------------------------------------------------------------
		private void Serve(HttpListenerContext context)
		{
			HttpListenerRequest request = context.Request;
			string path = request.Url.AbsolutePath;
			string type = "text/html";
			string body = BLANK_PAGE;
			int status = 200;
			try
			{
				if (request.HttpMethod == "POST")
				{
					string key = string.Join("/", path.Split('/', StringSplitOptions.RemoveEmptyEntries));
					string input;
					using (StreamReader reader = new StreamReader(request.InputStream, Encoding.UTF8))
					{
						input = reader.ReadToEnd();
					}
					type = "application/json";
					if (m_api.TryGetValue(key, out Func<string, string> api))
					{
						lock (m_lock)
						{
							body = api(input);
						}
					}
					else
					{
						status = 404;
						body = "{}";
					}
				}
				else if (path.StartsWith(CONFIG_PATH))
				{
					type = "application/json";
					body = Config();
				}
			}
			catch (Exception e)
			{
				Console.WriteLine(e);
				status = 500;
				body = "{}";
			}
			byte[] bytes = Encoding.UTF8.GetBytes(body);
			try
			{
				context.Response.StatusCode = status;
				context.Response.ContentType = type + "; charset=utf-8";
				context.Response.ContentLength64 = bytes.Length;
				context.Response.OutputStream.Write(bytes, 0, bytes.Length);
				context.Response.Close();
			}
			catch (Exception e) when (e is ObjectDisposedException || e is HttpListenerException)
			{
				// The server was stopped while the request was served: the answer goes nowhere.
			}
		}

		/// <summary>
		/// The config that drop.Web.DownloadBaseUrl reads: every server URL points back here.
		/// </summary>
		private string Config()
		{
			var server = new
			{
				environment = "prd",
				version = "1.0.0",
				url = BaseUrl,
				abUrl = BaseUrl + "/ab/",
				webUrl = BaseUrl + "/web",
			};
			return JsonSerializer.Serialize(new
			{
				service = "ok",
				title = string.Empty,
				message = string.Empty,
				appDlUrl = BaseUrl + "/web/app",
				appReviewUrl = BaseUrl + "/web/review",
				servers = new[] { server },
			});
		}

		/// <summary>
		/// Registers one web API path: the body is read as TReq, the answer written as TRes with the
		/// server time and session. Session requests find their user by sessionId.
		/// </summary>
		private void Api<TReq, TRes>(string path, Func<TReq, User, TRes> handler, bool session = true)
			where TReq : RequestBaseAnonymous, new()
			where TRes : ResponseBase, new()
		{
			m_api[path] = body =>
			{
				TReq req = (string.IsNullOrEmpty(body) ? null : JsonUtility.FromJson<TReq>(body)) ?? new TReq();
				TRes res;
				try
				{
					User user = null;
					if (session)
					{
						string id = (req as RequestBase).sessionId;
						user = string.IsNullOrEmpty(id) ? null : m_users.Find(a => a.SessionId == id);
						if (user == null)
						{
							throw new ApiError(SystemErrorCode.MISSMATCH_SESSION_ID, "The session has expired. Please log in again.");
						}
						Recover(user);
					}
					res = handler(req, user);
					if (user != null)
					{
						res.sessionId = user.SessionId;
					}
				}
				catch (ApiError e)
				{
					res = new TRes { statusCode = e.Code, errMessage = e.Message };
				}
				res.time = Now;
				return JsonUtility.ToJson(res);
			};
		}
	}
}
