/*
 * Passes each message straight to Unity's Debug.Log, with no filtering or prefix.
 */
namespace sspackage
{
	public static class LogHelper
	{
		public static void Debug(string msg)
		{
			UnityEngine.Debug.Log(msg);
		}
	}
}
