/*
 * Looks up the scene's sound, fade, pad and fps components, and searches object trees by name.
 * Fade, pad and fps are found with FindObjectOfType and kept in static fields, and the fade
 * wrappers do nothing when no fade exists. GetSound loads through GetInstance, which reuses a
 * loaded component before instantiating a prefab from Resources.
 */
using UnityEngine;
using System;

/// <summary>
/// Finds the persistent system objects (sound, fade, pad, fps) and walks object trees.
/// </summary>
public static class ss_uo
{
	// Prefabs instantiated when no sound object exists; a path that loads nothing turns this off.
	public static string PRE_SOUND		= "System/Sound";
	public static string PRE_SOUND_MANA	= "System/SoundManager";

	/// <summary>
	/// Frame count that Fade and FadeIn use when none is given.
	/// </summary>
	public const int FADE_FRAME = 20;

	private static ss_SystemFade	s_fade;
	private static ss_SystemPad		s_pad;
	private static ss_ManageFps		s_fps;

	//----------------------------------------
	// システムオブジェクト
	//----------------------------------------
	public static ss_SystemSound GetSound()
	{
		if (ss_SystemSound.Instance == null)
		{
			// Any loaded ss_SystemSound is returned here without loading, and the plain prefab is
			// tried only when this gives null.
			if (GetInstance<ss_SystemSound>(PRE_SOUND_MANA) == null)
			{
				GetInstance<ss_SystemSound>(PRE_SOUND);
			}
		}
		// Returns the singleton, not the component that GetInstance gave.
		return ss_SystemSound.Instance;
	}

	public static ss_SystemFade GetFade()
	{
		// Unity's null check is also true for a destroyed component, so a lost fade is searched
		// for again.
		if (s_fade == null)
		{
			s_fade = UnityEngine.Object.FindObjectOfType<ss_SystemFade>();
		}
		return s_fade;
	}

	public static ss_SystemPad GetPad()
	{
		if (s_pad == null)
		{
			s_pad = UnityEngine.Object.FindObjectOfType<ss_SystemPad>();
		}
		return s_pad;
	}

	public static ss_ManageFps GetFps()
	{
		if (s_fps == null)
		{
			s_fps = UnityEngine.Object.FindObjectOfType<ss_ManageFps>();
		}
		return s_fps;
	}

	/// <summary>The persistent 2D root: the top object above the fade.</summary>
	public static GameObject GetRootSystem2D()
	{
		// transform.root climbs to the topmost ancestor of the fade.
		return GetFade().transform.root.gameObject;
	}

	//----------------------------------------
	// フェード
	//----------------------------------------
	public static void Fade(int frame = FADE_FRAME)
	{
		ss_SystemFade fade = GetFade();
		if (fade != null) fade.Fade(frame);
	}

	public static void FadeIn(int frame = FADE_FRAME)
	{
		ss_SystemFade fade = GetFade();
		if (fade != null) fade.FadeIn(frame);
	}

	public static bool IsFade()
	{
		ss_SystemFade fade = GetFade();
		// A missing fade object reads as not fading.
		return fade != null && fade.IsBusy();
	}

	//----------------------------------------
	// プレハブからインスタンス作成
	//----------------------------------------
	public static T GetInstance<T>(string path) where T : Component
	{
		// 読み込み済みのものがあればそれを使う
		T loaded = UnityEngine.Object.FindObjectOfType<T>();
		if (loaded != null)
		{
			return loaded;
		}
		// The as-cast gives null for a missing asset or for one that is not a GameObject.
		GameObject prefab = Resources.Load(path) as GameObject;
		if (prefab == null)
		{
			return null;
		}
		GameObject obj = UnityEngine.Object.Instantiate(prefab);
		// Only the prefab's root object is searched; if it lacks T, this gives null while the new
		// instance stays in the scene.
		return obj.GetComponent<T>();
	}

	//----------------------------------------
	// 子オブジェクト検索（recursive: 孫以下も探す）
	//----------------------------------------
	public static GameObject FindChild(GameObject root, string name, bool recursive = true)
	{
		// root itself is never tested, only its descendants.
		return Find(root.transform, t => t.name == name, recursive);
	}

	public static GameObject FindChildContains(GameObject root, string part, bool recursive = true)
	{
		return Find(root.transform, t => t.name.Contains(part), recursive);
	}

	/// <summary>
	/// Depth-first: each child is tested before its own subtree, so a match deep under child 0 wins
	/// over a direct match at child 1.
	/// </summary>
	private static GameObject Find(Transform parent, Predicate<Transform> match, bool recursive)
	{
		for (int i = 0; i < parent.childCount; i++)
		{
			Transform child = parent.GetChild(i);
			if (match(child))
			{
				return child.gameObject;
			}
			if (recursive)
			{
				GameObject obj = Find(child, match, true);
				if (obj != null)
				{
					return obj;
				}
			}
		}
		return null;
	}
}
