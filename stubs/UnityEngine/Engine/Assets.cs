// Stand-in for the Unity engine: assets. The art is missing, so textures, clips and materials are blank; prefabs
// come from the scene list (SceneList), and asset bundles hold only the prefabs listed there.
using System.Linq;

namespace UnityEngine
{
    public enum TextureFormat
    {
        ARGB32 = 5,
        RGBA32 = 4,
    }

    public enum TextureWrapMode
    {
        Repeat,
        Clamp,
    }

    public class Texture : Object
    {
        public int width = 2;
        public int height = 2;
        public TextureWrapMode wrapMode;
    }

    public class Texture2D : Texture
    {
        public TextureFormat format = TextureFormat.RGBA32;

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height)
        {
            this.format = format;
        }

        /// <summary>Takes a PNG's size from its header; the pixels are not kept (nothing is drawn).</summary>
        public bool LoadImage(byte[] data)
        {
            if (data == null || data.Length < 24 || data[1] != 'P' || data[2] != 'N' || data[3] != 'G')
            {
                return false;
            }
            width = data[16] << 24 | data[17] << 16 | data[18] << 8 | data[19];
            height = data[20] << 24 | data[21] << 16 | data[22] << 8 | data[23];
            return true;
        }

        public void ReadPixels(Rect source, int destX, int destY)
        {
        }

        public void Apply()
        {
        }

        /// <summary>A blank 1 x 1 PNG: there is no renderer to read pixels from.</summary>
        public byte[] EncodeToPNG()
        {
            return System.Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mNkYPhfDwAChwGA60e6kgAAAABJRU5ErkJggg==");
        }
    }

    public class Material : Object
    {
        public Texture mainTexture;
    }

    public class AudioClip : Object
    {
        /// <summary>A blank clip plays for one second.</summary>
        public float length = 1.0f;
    }

    public class AnimationClip : Object
    {
    }

    public class TextAsset : Object
    {
        readonly byte[] m_bytes;

        public TextAsset() : this("")
        {
        }

        public TextAsset(string text)
        {
            m_bytes = System.Text.Encoding.UTF8.GetBytes(text);
        }

        internal TextAsset(byte[] bytes)
        {
            m_bytes = bytes;
        }

        public string text { get { return System.Text.Encoding.UTF8.GetString(m_bytes); } }
        public byte[] bytes { get { return m_bytes; } }
    }

    public static class Resources
    {
        /// <summary>
        /// A prefab or blank asset that host/scenes.txt lists under that path, or a text file (.txt, .csv, .bytes) of
        /// the Resources folder as a TextAsset, as Unity imports it; else null (said on the output).
        /// </summary>
        public static Object Load(string path)
        {
            Object asset = (Object)SceneList.Prefab(path) ?? SceneList.Asset(path);
            string file = new[] { ".txt", ".csv", ".bytes" }.Select(e => System.IO.Path.Combine(Player.ResourcesFolder, path + e)).FirstOrDefault(System.IO.File.Exists);
            if (asset == null && file != null)
            {
                asset = new TextAsset(System.IO.File.ReadAllBytes(file)) { name = System.IO.Path.GetFileName(path) };
            }
            if (asset == null)
            {
                Debug.Log("Resources.Load: nothing at '" + path + "' in the scene list or the Resources folder");
            }
            return asset;
        }

        public static AsyncOperation UnloadUnusedAssets()
        {
            return new AsyncOperation();
        }
    }

    public class AssetBundle : Object
    {
        public static AssetBundle LoadFromMemory(byte[] binary)
        {
            return new AssetBundle();
        }

        /// <summary>Bundles are blank: they hold the prefabs of the scene list, by their last path part.</summary>
        public Object LoadAsset(string name)
        {
            string path = SceneList.PrefabPaths.FirstOrDefault(p => p == name || p.EndsWith("/" + name));
            return path == null ? null : SceneList.Prefab(path);
        }

        public Object[] LoadAllAssets()
        {
            return new Object[0];
        }

        public string[] GetAllAssetNames()
        {
            return new string[0];
        }

        public void Unload(bool unloadAllLoadedObjects)
        {
        }
    }

    public static class Caching
    {
        public static bool ready { get { return true; } }
        public static bool enabled { get { return true; } }

        public static bool CleanCache()
        {
            return true;
        }
    }
}
