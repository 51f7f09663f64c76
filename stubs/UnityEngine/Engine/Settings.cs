// Stand-in for the Unity engine: the player's settings, read from the environment; the host and tests may set them.
using System;
using System.IO;

namespace UnityEngine
{
    public static partial class Player
    {
        /// <summary>WWW_BASE_URL (e.g. http://127.0.0.1:8765) replaces the scheme, host and port of every URL.</summary>
        public static string BaseUrl = Environment.GetEnvironmentVariable("WWW_BASE_URL");

        /// <summary>NETWORK=off makes Application.internetReachability NotReachable.</summary>
        public static bool NetworkOn = Environment.GetEnvironmentVariable("NETWORK") != "off";

        /// <summary>PLAYERPREFS_DIR: the folder of the PlayerPrefs file and the device's id.</summary>
        public static string PrefsFolder = Environment.GetEnvironmentVariable("PLAYERPREFS_DIR")
            ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Game");

        /// <summary>SCENES_FILE: the scene and prefab list, by default host/scenes.txt above the program.</summary>
        public static string ScenesFile = Environment.GetEnvironmentVariable("SCENES_FILE") ?? FindUp(Path.Combine("host", "scenes.txt"));

        /// <summary>The game's Resources folder (src/Resources above the program): its text files load as TextAssets.</summary>
        public static string ResourcesFolder = FindUp(Path.Combine("src", "Resources"));

        static string FindUp(string relative)
        {
            foreach (string start in new[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory })
            {
                for (DirectoryInfo d = new DirectoryInfo(start); d != null; d = d.Parent)
                {
                    string p = Path.Combine(d.FullName, relative);
                    if (File.Exists(p) || Directory.Exists(p))
                    {
                        return p;
                    }
                }
            }
            return relative;
        }

        /// <summary>The URL as the game reaches it: the base URL's scheme, host and port in place of its own.</summary>
        public static string MapUrl(string url)
        {
            if (string.IsNullOrEmpty(BaseUrl) || !Uri.TryCreate(url, UriKind.Absolute, out Uri u))
            {
                return url;
            }
            return BaseUrl.TrimEnd('/') + u.PathAndQuery;
        }
    }
}
