using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using UnityEngine;
using UnityEngine.SceneManagement;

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

	public static string Scene
	{
		get { return SceneManager.GetActiveScene().name; }
	}

	public static T Find<T>() where T : UnityEngine.Object
	{
		return UnityEngine.Object.FindObjectOfType<T>();
	}
}
