using UnityEngine;
using System.Runtime.InteropServices;

public class ClipBoard
{
#if UNITY_IOS && !UNITY_EDITOR

	[DllImport("__Internal")]
    public static extern void CopyBuffer(string exportData);

#elif UNITY_ANDROID && !UNITY_EDITOR

    public static void CopyBuffer(string exportData)
    {
        AndroidJavaClass unityPlayerClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject activity = unityPlayerClass.GetStatic<AndroidJavaObject>("currentActivity");

        // AndroidのUIスレッドから呼び出す必要
        activity.Call("runOnUiThread", new AndroidJavaRunnable(() =>
            {
                AndroidJavaObject clipboardManager = activity.Call<AndroidJavaObject>("getSystemService", "clipboard");
                AndroidJavaClass clipdataClass = new AndroidJavaClass("android.content.ClipData");
                AndroidJavaObject clipdata = clipdataClass.CallStatic<AndroidJavaObject>("newPlainText", "simple text", exportData);
                clipboardManager.Call("setPrimaryClip", clipdata);
            })
        );
    }

#else

	public static void CopyBuffer(string exportData)
	{
		
	}

#endif
}
