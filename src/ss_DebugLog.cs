using UnityEngine;

/// <summary>
/// Log lines: I for information, W for warnings. Lines marked force are written in every build,
/// the others only in debug builds.
/// </summary>
public static class ss_DebugLog
{
	public static void I(string msg, bool force = false)
	{
		if (force || Debug.isDebugBuild) Debug.Log(msg);
	}

	public static void W(string msg, bool force = false)
	{
		if (force || Debug.isDebugBuild) Debug.Log("[W] " + msg);
	}
}
