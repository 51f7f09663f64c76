using UnityEngine;

/// <summary>
/// Child search on objects and components (see ss_uo.FindChild): FindDeep by name at any depth,
/// FindChildContains by part of the name.
/// </summary>
public static class GameObjectExtension
{
	public static GameObject FindDeep(this GameObject self, string name)
	{
		return ss_uo.FindChild(self, name, true);
	}

	public static GameObject FindDeep(this Component self, string name)
	{
		return ss_uo.FindChild(self.gameObject, name, true);
	}

	public static GameObject FindChildContains(this GameObject self, string part, bool recursive = true)
	{
		return ss_uo.FindChildContains(self, part, recursive);
	}

	public static GameObject FindChildContains(this Component self, string part, bool recursive = true)
	{
		return ss_uo.FindChildContains(self.gameObject, part, recursive);
	}
}
