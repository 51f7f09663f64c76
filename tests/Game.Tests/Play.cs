using System;
using System.IO;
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
		Player.PrefsFolder = prefs ?? Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
		Player.Start(scene);
		return Player.PrefsFolder;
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
