using UnityEngine;
using UnityEngine.SceneManagement;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Scene history kept across scenes. The last entry is the scene shown; going back loads the
/// earlier entry afresh.
/// </summary>
public class ss_SceneManager : MonoBehaviour
{
	private List<string>		m_history = new List<string>();
	private List<string>		m_history_loaded = new List<string>();
	private bool				m_busy = false;
	private Action				m_end_callback;
	private Action				m_after_callback;

	private Dictionary<string, ss_SceneDataAdditive> m_additive = new Dictionary<string, ss_SceneDataAdditive>();

	//----------------------------------------
	// 生成
	//----------------------------------------
	void Awake()
	{
		DontDestroyOnLoad(transform.root.gameObject);
		SceneManager.sceneLoaded += OnSceneLoaded;
		m_history.Add(SceneManager.GetActiveScene().name);
		m_history_loaded.AddRange(m_history);
	}

	void OnDestroy()
	{
		SceneManager.sceneLoaded -= OnSceneLoaded;
	}

	//----------------------------------------
	// シーン遷移
	//----------------------------------------
	/// <summary>Replaces the current scene by the next one in the build order.</summary>
	public bool LoadSceneNext()
	{
		int index = SceneManager.GetActiveScene().buildIndex + 1;
		if (m_busy || index >= SceneManager.sceneCountInBuildSettings)
		{
			return false;
		}
		string name = System.IO.Path.GetFileNameWithoutExtension(SceneUtility.GetScenePathByBuildIndex(index));
		m_history[m_history.Count - 1] = name;
		StartCoroutine(CoLoad(name));
		return true;
	}

	/// <summary>Clears the history; the scene becomes its only entry.</summary>
	public bool LoadSceneRoot(string name)
	{
		if (m_busy) return false;
		m_history.Clear();
		m_history.Add(name);
		StartCoroutine(CoLoad(name));
		return true;
	}

	public bool LoadSceneNextAdd(string name)
	{
		if (m_busy) return false;
		m_history.Add(name);
		StartCoroutine(CoLoad(name));
		return true;
	}

	/// <summary>Drops num entries and loads the one below them; false when the history is too short.</summary>
	public bool LoadSceneBack(int num = 1)
	{
		if (m_busy || m_history.Count <= num) return false;
		m_history.RemoveRange(m_history.Count - num, num);
		StartCoroutine(CoLoad(GetCurrentScene()));
		return true;
	}

	public bool ReloadScene()
	{
		if (m_busy) return false;
		StartCoroutine(CoLoad(GetCurrentScene()));
		return true;
	}

	public bool IsBusy()
	{
		return m_busy;
	}

	public string GetCurrentScene()
	{
		return m_history[m_history.Count - 1];
	}

	/// <summary>The history entry at index, 0 being the root; null outside the history.</summary>
	public string GetScene(int index = 0)
	{
		return (index >= 0 && index < m_history.Count) ? m_history[index] : null;
	}

	public string GetPrevScene()
	{
		return (m_history.Count >= 2) ? m_history[m_history.Count - 2] : string.Empty;
	}

	/// <summary>Called once, when the current scene is left.</summary>
	public void SetSceneEndCallback(Action callback)
	{
		m_end_callback = callback;
	}

	/// <summary>Called once, after the next scene has loaded.</summary>
	public void SetAfterLoadCallback(Action callback)
	{
		m_after_callback = callback;
	}

	private IEnumerator CoLoad(string name)
	{
		m_busy = true;
		// The change runs next frame, so callbacks set just after the request still apply.
		yield return null;

		Action end = m_end_callback;
		Action after = m_after_callback;
		m_end_callback = null;
		m_after_callback = null;
		if (end != null) end();

		m_additive.Clear();
		SceneManager.LoadScene(name);
		yield return null;

		// A scene that did not load (not in the build) leaves the history as it was.
		if (SceneManager.GetActiveScene().name != name)
		{
			m_history = new List<string>(m_history_loaded);
		}
		m_history_loaded = new List<string>(m_history);

		if (after != null) after();
		m_busy = false;
	}

	//----------------------------------------
	// 加算シーン
	//----------------------------------------
	public void LoadSceneAdditive(string name, bool active = true)
	{
		ss_SceneDataAdditive data = new ss_SceneDataAdditive();
		data.Name = name;
		data.Active = active;
		m_additive[name] = data;
		SceneManager.LoadScene(name, LoadSceneMode.Additive);
	}

	public bool IsLoadingAdditive()
	{
		foreach (ss_SceneDataAdditive data in m_additive.Values)
		{
			if (data.Roots == null) return true;
		}
		return false;
	}

	public ss_SceneDataAdditive GetDataAdditive(string name)
	{
		ss_SceneDataAdditive data;
		m_additive.TryGetValue(name, out data);
		return data;
	}

	public void SetActiveAdditiveRoot(string name, bool active)
	{
		foreach (GameObject root in GetDataAdditive(name).Roots)
		{
			root.SetActive(active);
		}
	}

	private void OnSceneLoaded(Scene scene, LoadSceneMode mode)
	{
		ss_SceneDataAdditive data = (mode == LoadSceneMode.Additive) ? GetDataAdditive(scene.name) : null;
		if (data != null && data.Roots == null)
		{
			data.Roots = scene.GetRootGameObjects();
			SetActiveAdditiveRoot(scene.name, data.Active);
		}
	}
}

/// <summary>
/// One additively loaded scene: its root objects once loaded (null while loading).
/// </summary>
public class ss_SceneDataAdditive
{
	public string		Name;
	public bool			Active;
	public GameObject[]	Roots;
}
