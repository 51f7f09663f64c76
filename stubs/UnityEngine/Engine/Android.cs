// Stand-in for the Unity engine's Android bridge: answers as a device that grants every permission, has one
// id (kept beside the PlayerPrefs) and a clipboard; any other call is logged and answers nothing.
using System;
using System.IO;

namespace UnityEngine
{
    public delegate void AndroidJavaRunnable();

    public class AndroidJavaObject : IDisposable
    {
        protected readonly string m_class;
        internal object m_value;

        /// <summary>
        /// The constructor ignores args and makes no Java object, unlike Unity, which builds one
        /// through JNI.
        /// </summary>
        public AndroidJavaObject(string className, params object[] args)
        {
            m_class = className;
        }

        /// <summary>
        /// This stub releases nothing, unlike Unity, where Dispose frees the Java reference.
        /// </summary>
        public void Dispose()
        {
        }

        public T Call<T>(string method, params object[] args)
        {
            return (T)Device.Answer(m_class, method, args, typeof(T));
        }

        public void Call(string method, params object[] args)
        {
            Device.Answer(m_class, method, args, typeof(void));
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className)
        {
        }

        /// <summary>
        /// Reads no Java static field, unlike Unity: the value comes from the fixed answers in
        /// Device.Answer.
        /// </summary>
        public T GetStatic<T>(string field)
        {
            return (T)Device.Answer(m_class, field, new object[0], typeof(T));
        }

        public T CallStatic<T>(string method, params object[] args)
        {
            return (T)Device.Answer(m_class, method, args, typeof(T));
        }
    }

    static class Device
    {
        /// <summary>The text last put on the clipboard.</summary>
        internal static string s_clip;

        internal static object Answer(string cls, string member, object[] args, Type result)
        {
            switch (member)
            {
                case "currentActivity":
                    return new AndroidJavaObject("android.app.Activity");
                case "getContentResolver":
                    return new AndroidJavaObject("android.content.ContentResolver");
                case "ANDROID_ID":
                    return "android_id";
                case "getString":
                    return Id();
                case "checkSelfPermission":
                    return 0;   // PERMISSION_GRANTED
                case "runOnUiThread":
                    ((AndroidJavaRunnable)args[0])();
                    return null;
                case "getSystemService":
                    return new AndroidJavaObject("android.content.ClipboardManager");
                case "newPlainText":
                    return new AndroidJavaObject("android.content.ClipData") { m_value = args[1] };
                case "setPrimaryClip":
                    s_clip = (string)((AndroidJavaObject)args[0]).m_value;
                    Debug.Log("Clipboard: " + s_clip);
                    return null;
            }
            Debug.Log("Android: " + cls + "." + member + " answers nothing");
            return result.IsValueType && result != typeof(void) ? Activator.CreateInstance(result) : null;
        }

        static string Id()
        {
            string file = Path.Combine(Player.PrefsFolder, "android_id");
            if (!File.Exists(file))
            {
                Directory.CreateDirectory(Player.PrefsFolder);
                File.WriteAllText(file, Guid.NewGuid().ToString("N").Substring(0, 16));
            }
            return File.ReadAllText(file);
        }
    }
}
