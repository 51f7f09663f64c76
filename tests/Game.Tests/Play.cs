using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Plays the game on the engine stand-in, as the host does: a fresh start at a scene, then frames.</summary>
public static class Play
{
	/// <summary>Starts afresh at a scene, with PlayerPrefs in a new folder (or the one given, for a second start).</summary>
	public static string Start(string scene, string prefs = null)
	{
		ResetStatics();
		Player.PrefsFolder = prefs ?? Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
		Player.Start(scene);
		return Player.PrefsFolder;
	}

	static readonly Dictionary<FieldInfo, object> s_statics = new Dictionary<FieldInfo, object>();

	/// <summary>The game's (and its plug-ins') static fields as the program loads them, before any test runs.</summary>
	[ModuleInitializer]
	internal static void KeepStatics()
	{
		var types = typeof(SceneBoot).Assembly.GetTypes()
			.Concat(typeof(UILabel).Assembly.GetTypes().Where(t => t.Namespace == null || !t.Namespace.StartsWith("UnityEngine")))
			.Where(t => !t.ContainsGenericParameters);
		foreach (Type t in types)
		{
			foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
			{
				if (!f.IsLiteral && !f.IsInitOnly)
				{
					s_statics[f] = f.GetValue(null);
				}
			}
		}
	}

	/// <summary>A new launch begins with that static state, as Unity's domain reload gives each play.</summary>
	static void ResetStatics()
	{
		foreach (var pair in s_statics)
		{
			pair.Key.SetValue(null, pair.Value);
		}
	}

	/// <summary>Starts at another scene as the host's scene command does: the game's static state (a login) stays.</summary>
	public static void Jump(string scene)
	{
		Player.Start(scene);
	}

	public static void Frames(int count)
	{
		for (int i = 0; i < count; i++)
		{
			Player.Frame();
		}
	}

	/// <summary>Runs frames until the condition holds, giving network answers time to arrive.</summary>
	public static bool Until(Func<bool> condition, int maxFrames = 1200)
	{
		for (int i = 0; i < maxFrames; i++)
		{
			if (condition())
			{
				return true;
			}
			Player.Frame();
			Thread.Sleep(2);
		}
		return condition();
	}

	/// <summary>A port on the loopback that nothing listens on.</summary>
	public static int FreePort()
	{
		TcpListener free = new TcpListener(IPAddress.Loopback, 0);
		free.Start();
		int port = ((IPEndPoint)free.LocalEndpoint).Port;
		free.Stop();
		return port;
	}

	/// <summary>Starts the server stand-in on a free port and points the game at it.</summary>
	public static GameServer.Server Serve()
	{
		GameServer.Server server = GameServer.Server.Start(FreePort());
		Player.BaseUrl = server.BaseUrl;
		return server;
	}

	/// <summary>Stops the server (if one runs) and leaves the game offline with the network on.</summary>
	public static void Unserve(GameServer.Server server)
	{
		server?.Stop();
		Player.BaseUrl = null;
		Player.NetworkOn = true;
	}

	/// <summary>Logs a new player in by the debug login, then takes master data and the profile.</summary>
	public static void LogIn(string login_id)
	{
		new GameObject("Login").AddComponent<WebApiBase>().PushTest(login_id);
		Assert.True(Until(() => Logined.Instance.IsLogined));
		TakeData();
	}

	/// <summary>Makes a new account on the server and takes it as logged in.</summary>
	public static void NewAccount()
	{
		bool done = false;
		net.WebAPI.AccountCreate((res, err) => done = true, Guid.NewGuid().ToString("N"), "Tester");
		Assert.True(Until(() => done));
		Logined.Instance.IsLogined = true;
	}

	/// <summary>Takes master data and the profile, as the start does after a login.</summary>
	public static void TakeData()
	{
		int master = -1;
		WebMasterData.Instance.RequestGetList(e => master = e);
		Assert.True(Until(() => master == 0));
		UserPrefs.Instance.WebAPIUserProfile();
		Assert.True(Until(() => UserPrefs.Instance.UserProfileCallbackOk));
	}

	public static string Scene
	{
		get { return SceneManager.GetActiveScene().name; }
	}

	public static T Find<T>() where T : UnityEngine.Object
	{
		return UnityEngine.Object.FindObjectOfType<T>();
	}
}
