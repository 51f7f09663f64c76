// Stand-in for the Unity engine: time, input, screen, application, log and device information.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Time
    {
        static int s_frames;

        // One frame is 1/60 s of game time.
        public static float time { get { return s_frames * Player.FrameTime; } }
        public static float deltaTime { get { return Player.FrameTime; } }
        /// <summary>
        /// Unity's default fixed step is 0.02 s, but here FixedUpdate's step is the same 1/60 s as
        /// a frame.
        /// </summary>
        public static float fixedDeltaTime { get { return Player.FrameTime; } }
        /// <summary>
        /// Unity counts real seconds here, unaffected by timeScale, but this stub returns the
        /// frame-counted game time.
        /// </summary>
        public static float realtimeSinceStartup { get { return time; } }

        internal static void Advance()
        {
            s_frames++;
        }

        internal static void Reset()
        {
            s_frames = 0;
        }
    }

    public enum KeyCode
    {
        Escape = 27,
    }

    public enum TouchPhase
    {
        Began,
        Moved,
        Stationary,
        Ended,
        Canceled,
    }

    public struct Touch
    {
        public Vector2 position;
        public TouchPhase phase;
    }

    /// <summary>One finger (the mouse's left button on the editor); the host sets it, a change a frame.</summary>
    public static class Input
    {
        static readonly Queue<bool?> s_events = new Queue<bool?>();
        static Vector2 s_pos;
        static Vector2 s_prev_pos;
        static bool s_held;
        static bool s_down;
        static bool s_up;

        /// <summary>Puts the finger on the screen (true), lifts it (false) or moves it (null) at a position.</summary>
        public static void SetPointer(bool? press, Vector2 position)
        {
            s_events.Enqueue(press);
            s_positions.Enqueue(position);
        }

        static readonly Queue<Vector2> s_positions = new Queue<Vector2>();

        internal static void Reset()
        {
            s_events.Clear();
            s_positions.Clear();
            s_held = s_down = s_up = false;
        }

        internal static void BeginFrame()
        {
            s_down = s_up = false;
            s_prev_pos = s_pos;
            // The finger's changes are taken one a frame, so a press and a release typed together both count.
            while (s_events.Count > 0)
            {
                bool? e = s_events.Dequeue();
                s_pos = s_positions.Dequeue();
                if (e == true && !s_held)
                {
                    s_held = s_down = true;
                    break;
                }
                if (e == false && s_held)
                {
                    s_held = false;
                    s_up = true;
                    break;
                }
            }
        }

        /// <summary>There is no keyboard (nor the Android back key) on this player.</summary>
        public static bool GetKeyDown(KeyCode key) { return false; }
        public static Vector3 mousePosition { get { return new Vector3(s_pos.x, s_pos.y, 0); } }
        public static bool GetMouseButton(int button) { return button == 0 && s_held; }
        public static bool GetMouseButtonDown(int button) { return button == 0 && s_down; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && s_up; }
        /// <summary>
        /// Touches mirror the single pointer here, so a mouse press counts as one touch, whereas in
        /// Unity mouse input on its own produces no touches.
        /// </summary>
        public static int touchCount { get { return s_held || s_up ? 1 : 0; } }

        public static Touch GetTouch(int index)
        {
            if (index >= touchCount)
            {
                throw new ArgumentException("Index out of bounds.");
            }
            TouchPhase phase = s_down ? TouchPhase.Began : s_up ? TouchPhase.Ended : s_pos != s_prev_pos ? TouchPhase.Moved : TouchPhase.Stationary;
            return new Touch { position = s_pos, phase = phase };
        }
    }

    public static class Screen
    {
        /// <summary>
        /// The size is fixed here, whereas Unity reports the real screen of the device.
        /// </summary>
        public static int width { get { return 640; } }
        public static int height { get { return 1136; } }
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public enum NetworkReachability
    {
        NotReachable,
        ReachableViaCarrierDataNetwork,
        ReachableViaLocalAreaNetwork,
    }

    public static class Application
    {
        public static string version { get { return "1.0.3"; } }

        /// <summary>Off when the setting NETWORK is "off"; the host's and tests' switch too.</summary>
        public static NetworkReachability internetReachability
        {
            get { return Player.NetworkOn ? NetworkReachability.ReachableViaLocalAreaNetwork : NetworkReachability.NotReachable; }
        }

        /// <summary>
        /// This stub only logs the URL, whereas Unity opens it in the system's browser.
        /// </summary>
        public static void OpenURL(string url)
        {
            Debug.Log("Application.OpenURL: " + url);
        }

        public static void Quit()
        {
            Debug.Log("Application.Quit");
            // This stub only raises a flag for the host to read, whereas a Unity player shuts
            // down.
            Player.QuitRequested = true;
        }
    }

    public static class SystemInfo
    {
        public static string deviceModel { get { return "StandIn Device"; } }
        public static string operatingSystem { get { return "Android OS 7.0 / API-24"; } }
    }

    public static class Debug
    {
        /// <summary>Every log line; the host writes them to standard output.</summary>
        public static event Action<string> Logged;

        /// <summary>
        /// This is always true here, whereas Unity gives false in non-development player builds.
        /// </summary>
        public static bool isDebugBuild { get { return true; } }

        public static void Log(object message)
        {
            string line = message == null ? "Null" : message.ToString();
            Console.WriteLine(line);
            Logged?.Invoke(line);
        }

        public static void LogError(object message)
        {
            Log("Error: " + message);
        }

        public static void LogException(Exception e)
        {
            Log("Exception: " + e);
        }
    }

    public enum AndroidActivityIndicatorStyle
    {
        DontShow = -1,
        Large = 0,
        InversedLarge = 1,
        Small = 2,
        InversedSmall = 3,
    }

    public static class Handheld
    {
        /// <summary>
        /// These methods do nothing here, whereas on a handheld device Unity shows, starts and
        /// stops the system's activity indicator.
        /// </summary>
        public static void SetActivityIndicatorStyle(AndroidActivityIndicatorStyle style)
        {
        }

        public static void StartActivityIndicator()
        {
        }

        public static void StopActivityIndicator()
        {
        }
    }

    public enum TextAnchor
    {
        UpperLeft,
        UpperCenter,
        UpperRight,
        MiddleLeft,
        MiddleCenter,
        MiddleRight,
        LowerLeft,
        LowerCenter,
        LowerRight,
    }

    /// <summary>Immediate-mode GUI: there is no renderer, so nothing is drawn.</summary>
    public class GUIStyle
    {
        public int fontSize;
        public TextAnchor alignment;

        public GUIStyle(string style)
        {
        }
    }

    public static class GUI
    {
        public static void Label(Rect position, string text, GUIStyle style)
        {
        }
    }
}
