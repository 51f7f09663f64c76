// Stand-in for Soomla's SoomlaUtils: the store's log.
using UnityEngine;

namespace Soomla
{
	public static class SoomlaUtils
	{
		public static void LogError(string tag, string message)
		{
			Debug.LogError(tag + " " + message);
		}
	}
}
