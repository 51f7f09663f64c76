// Stand-in for the asset bundle download plug-in: bundles are fetched over WWW from DownloadRootUrl.
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DownloadManager
{
	static DownloadManager s_instance;

	public static DownloadManager Instance
	{
		get
		{
			if (s_instance == null)
			{
				s_instance = new DownloadManager();
			}
			return s_instance;
		}
	}

	/// <summary>
	/// Where the bundles lie; the engine's WWW_BASE_URL setting sends the requests to the server.
	/// </summary>
	public string DownloadRootUrl = "https://asset.puzzle.example/ab/android/";

	public bool ConfigLoaded
	{
		get { return !string.IsNullOrEmpty(DownloadRootUrl); }
	}

	Dictionary<string, WWW> m_www = new Dictionary<string, WWW>();

	/// <summary>
	/// Starts fetching the bundle unless it is fetched or on its way; a failed one is fetched again.
	/// </summary>
	public void StartDownload(string name)
	{
		if (m_www.ContainsKey(name) && GetError(name) == null)
		{
			return;
		}
		m_www[name] = new WWW(DownloadRootUrl + name);
	}

	public IEnumerator WaitDownload(string name)
	{
		StartDownload(name);
		WWW www = m_www[name];
		while (!www.isDone)
		{
			yield return null;
		}
	}

	public WWW GetWWW(string name)
	{
		WWW www;
		m_www.TryGetValue(name, out www);
		return www;
	}

	/// <summary>
	/// The error of the bundle's download; null while it runs, when it succeeded or was never started.
	/// </summary>
	public string GetError(string name)
	{
		WWW www = GetWWW(name);
		if (www == null || !www.isDone || string.IsNullOrEmpty(www.error))
		{
			return null;
		}
		return www.error;
	}

	/// <summary>
	/// The part of the bundles fetched so far, 0 to 1.
	/// </summary>
	public float ProgressOfBundles(string[] names)
	{
		if (names.Length == 0)
		{
			return 0f;
		}
		float sum = 0f;
		foreach (string name in names)
		{
			WWW www = GetWWW(name);
			sum += (www == null) ? 0f : www.progress;
		}
		return sum / names.Length;
	}

	public void UnloadAll()
	{
		foreach (WWW www in m_www.Values)
		{
			www.Dispose();
		}
		m_www.Clear();
	}
}
