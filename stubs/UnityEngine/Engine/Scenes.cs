// Stand-in for the Unity engine: scenes. No scene files exist: each scene and prefab is built from its line of
// the scene list (host/scenes.txt), and its unset serialized fields are filled as a saved scene would fill them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single,
        Additive,
    }

    public struct Scene
    {
        internal readonly int m_handle;

        internal Scene(int handle, string name, int buildIndex)
        {
            m_handle = handle;
            this.name = name;
            this.buildIndex = buildIndex;
        }

        public string name { get; }
        public int buildIndex { get; }

        public GameObject[] GetRootGameObjects()
        {
            Scene self = this;
            return Player.Objects.Where(o => o.transform.parent == null && o.m_scene == self).ToArray();
        }

        public static bool operator ==(Scene a, Scene b) { return a.m_handle == b.m_handle; }
        public static bool operator !=(Scene a, Scene b) { return a.m_handle != b.m_handle; }
        public override bool Equals(object o) { return o is Scene s && s == this; }
        public override int GetHashCode() { return m_handle; }

        internal static Scene Active { get { return SceneManager.GetActiveScene(); } }
        internal static readonly Scene DontDestroyOnLoad = new Scene(-1, "DontDestroyOnLoad", -1);
        internal static readonly Scene Asset = new Scene(-2, "", -1);
    }

    public static class SceneManager
    {
        internal static readonly List<Scene> s_loaded = new List<Scene>();
        static readonly List<KeyValuePair<string, LoadSceneMode>> s_pending = new List<KeyValuePair<string, LoadSceneMode>>();
        static Scene s_active;
        static int s_next_handle = 1;

        public static event Action<Scene, LoadSceneMode> sceneLoaded;

        public static int sceneCountInBuildSettings { get { return SceneList.Names.Count; } }

        public static Scene GetActiveScene()
        {
            return s_active;
        }

        public static Scene GetSceneByName(string name)
        {
            return s_loaded.LastOrDefault(s => s.name == name);
        }

        // The change happens at the end of the frame, as in Unity.
        public static void LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
        {
            s_pending.Add(new KeyValuePair<string, LoadSceneMode>(sceneName, mode));
        }

        public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode = LoadSceneMode.Single)
        {
            LoadScene(sceneBuildIndex >= 0 && sceneBuildIndex < SceneList.Names.Count ? SceneList.Names[sceneBuildIndex] : "#" + sceneBuildIndex, mode);
        }

        internal static void ResetScenes()
        {
            s_loaded.Clear();
            s_pending.Clear();
            s_active = default(Scene);
        }

        /// <summary>A start at this scene: it is the active one while the persistent systems wake, as in Unity.</summary>
        internal static void StartAt(string name)
        {
            s_active = new Scene(s_next_handle++, name, SceneList.Names.IndexOf(name));
        }

        internal static void ApplyPending()
        {
            while (s_pending.Count > 0)
            {
                var load = s_pending[0];
                s_pending.RemoveAt(0);
                int index = SceneList.Names.IndexOf(load.Key);
                if (index < 0)
                {
                    Debug.Log("Scene '" + load.Key + "' has no line in the scene list: nothing is loaded");
                    continue;
                }
                Scene scene = new Scene(s_next_handle++, load.Key, index);
                if (load.Value == LoadSceneMode.Single)
                {
                    foreach (GameObject go in Player.Objects.Where(o => o.transform.parent == null && o.m_scene != Scene.DontDestroyOnLoad && o.m_scene != Scene.Asset))
                    {
                        Player.DestroyNow(go);
                    }
                    s_loaded.Clear();
                    s_active = scene;
                }
                s_loaded.Add(scene);
                SceneList.Build(load.Key, scene);
                sceneLoaded?.Invoke(scene, load.Value);
            }
        }
    }

    public static class SceneUtility
    {
        public static string GetScenePathByBuildIndex(int buildIndex)
        {
            return buildIndex >= 0 && buildIndex < SceneList.Names.Count ? "Assets/Scenes/" + SceneList.Names[buildIndex] + ".unity" : "";
        }
    }
}

namespace UnityEngine
{
    using UnityEngine.SceneManagement;

    /// <summary>
    /// The scene list, host/scenes.txt: "scene NAME: ..." (in build order), "prefab PATH: ..." and "asset PATH: Type"
    /// (a blank asset). After the colon, root objects separated by "|", each a list of script names (a first "Name" in
    /// quotes names the object; "ROOT/PATH:" is an object below a root, saved inactive with "active=false" or renamed
    /// with "name=NAME", its scripts' settings on its own group), and "Type.field[.member]=value" settings (a number, true/false, an enum name or a text, "_"
    /// for a space unless quoted; for an array or list, its length, then Type.field.N[.member]=value for an element;
    /// for an object field, the name of a root object of the line or a path below the first root).
    /// </summary>
    static class SceneList
    {
        const int FillDepth = 4;
        static Dictionary<string, string> s_scenes;
        static Dictionary<string, string> s_prefabs;
        static Dictionary<string, string> s_assets;
        static List<string> s_names;
        static HashSet<string> s_scene_scripts;
        static readonly Dictionary<string, GameObject> s_prefab_objects = new Dictionary<string, GameObject>();
        static string s_file;

        /// <summary>While a scene is built, Awake waits until the whole scene is filled.</summary>
        internal static bool Building;

        static void Read()
        {
            if (s_file == Player.ScenesFile)
            {
                return;
            }
            s_file = Player.ScenesFile;
            s_scenes = new Dictionary<string, string>();
            s_prefabs = new Dictionary<string, string>();
            s_assets = new Dictionary<string, string>();
            s_names = new List<string>();
            s_scene_scripts = new HashSet<string>();
            s_prefab_objects.Clear();
            foreach (string raw in File.ReadAllLines(s_file))
            {
                string line = raw.Trim();
                int colon = line.IndexOf(':');
                if (line.StartsWith("#") || colon < 0)
                {
                    continue;
                }
                string[] head = line.Substring(0, colon).Split(new[] { ' ' }, 2);
                string body = line.Substring(colon + 1);
                if (head[0] == "scene")
                {
                    s_scenes[head[1].Trim()] = body;
                    s_names.Add(head[1].Trim());
                    s_scene_scripts.Add(body.Split(new[] { ' ', '\t', '|' }, StringSplitOptions.RemoveEmptyEntries).FirstOrDefault() ?? "");
                }
                else if (head[0] == "prefab")
                {
                    s_prefabs[head[1].Trim()] = body;
                }
                else if (head[0] == "asset")
                {
                    s_assets[head[1].Trim()] = body.Trim();
                }
            }
        }

        internal static List<string> Names
        {
            get { Read(); return s_names; }
        }

        /// <summary>The first script of a scene line, the scene's own.</summary>
        internal static bool IsSceneScript(Type type)
        {
            Read();
            return s_scene_scripts.Contains(type.Name);
        }

        internal static IEnumerable<string> PrefabPaths
        {
            get { Read(); return s_prefabs.Keys; }
        }

        internal static void Build(string name, Scene scene)
        {
            Read();
            Building = true;
            List<GameObject> roots = Make(s_scenes[name], name, scene);
            Building = false;
            foreach (GameObject root in roots)
            {
                Player.ActivateTree(root);
            }
        }

        internal static void BuildSystems(string name)
        {
            Read();
            Building = true;
            List<GameObject> roots = Make(s_scenes[name], name, SceneManager.GetActiveScene());
            Building = false;
            Player.DestroyNow(roots[0]);
            foreach (GameObject root in roots.Skip(1))
            {
                Player.ActivateTree(root);
            }
        }

        /// <summary>The prefab asset of a path, built once; Instantiate copies it.</summary>
        internal static GameObject Prefab(string path)
        {
            Read();
            if (!s_prefab_objects.TryGetValue(path, out GameObject go) || go == null)
            {
                if (!s_prefabs.TryGetValue(path, out string body))
                {
                    return null;
                }
                go = Make(body, path.Substring(path.LastIndexOf('/') + 1), Scene.Asset)[0];
                s_prefab_objects[path] = go;
            }
            return go;
        }

        /// <summary>A blank asset of the engine type that the scene list names under a path ("asset PATH: AudioClip").</summary>
        internal static Object Asset(string path)
        {
            Read();
            Type type = s_assets.TryGetValue(path, out string name) ? typeof(Object).Assembly.GetType("UnityEngine." + name) : null;
            return type == null ? null : (Object)Activator.CreateInstance(type, true);
        }

        static List<GameObject> Make(string body, string name, Scene scene)
        {
            var roots = new List<GameObject>();
            var settings = new List<string>();
            var children = new List<string[]>();
            foreach (string group in body.Split('|'))
            {
                var tokens = Regex.Matches(group, "\"[^\"]*\"|\\S+").Select(m => m.Value).ToList();
                // "ROOT/PATH:" is an object below a root, made after the roots
                if (tokens.Count > 0 && tokens[0].EndsWith(":") && tokens[0].Contains("/"))
                {
                    children.Add(tokens.ToArray());
                    continue;
                }
                GameObject go = null;
                foreach (string token in tokens)
                {
                    if (token.Contains("="))
                    {
                        settings.Add(token);
                        continue;
                    }
                    // A first token in quotes ("3D Effect Back") is the object's own name.
                    bool named = go == null && token.StartsWith("\"");
                    if (go == null)
                    {
                        go = new GameObject(named ? token.Trim('"') : roots.Count == 0 ? name : token);
                        go.m_scene = scene;
                        go.m_placeholder = true;
                        roots.Add(go);
                    }
                    if (!named)
                    {
                        AddScript(go, token);
                    }
                }
            }
            foreach (string s in settings)
            {
                Apply(roots, s);
            }
            foreach (Component c in roots.SelectMany(r => r.m_components.ToArray()))
            {
                Fill(c, 0);
            }
            foreach (string[] tokens in children)
            {
                string[] path = tokens[0].TrimEnd(':').Split(new[] { '/' }, 2);
                GameObject go = roots.First(r => r.name == path[0]).transform.Find(path[1]).gameObject;
                var added = new List<Component>();
                foreach (string token in tokens.Skip(1))
                {
                    if (token == "active=false")
                    {
                        go.SetActive(false);
                    }
                    else if (token.StartsWith("name="))
                    {
                        go.name = token.Substring(5);
                    }
                    else if (token.Contains("="))
                    {
                        // a setting of a script of this object, before its fields are filled (one that a root's setting
                        // made is filled again, for what the setting adds)
                        Apply(new List<GameObject> { go }, token);
                        added.AddRange(go.m_components.Where(x => x.GetType().Name == token.Split('.')[0] && !added.Contains(x)));
                    }
                    else if (AddScript(go, token) is Component c)
                    {
                        added.Add(c);
                    }
                }
                foreach (Component c in added)
                {
                    Fill(c, go.m_fill_depth);
                }
            }
            return roots;
        }

        static Component AddScript(GameObject go, string name)
        {
            Type type = FindType(name);
            if (type == null)
            {
                Debug.Log("Scene list: no script " + name);
                return null;
            }
            return Player.AddComponent(go, type, false);
        }

        internal static Type FindType(string name)
        {
            return AppDomain.CurrentDomain.GetAssemblies().Where(a => !a.IsDynamic)
                .SelectMany(a => { try { return a.GetTypes(); } catch (ReflectionTypeLoadException e) { return e.Types.Where(t => t != null).ToArray(); } })
                .Where(t => typeof(Component).IsAssignableFrom(t) && (t.Name == name || t.FullName == name))
                .OrderBy(t => t.Namespace == null ? 0 : 1).FirstOrDefault();
        }

        //--------------------
        // Settings: Type.field[.member...]=value; a value naming a root object of the line, or else a path below the
        // first root, sets a GameObject or component field to it
        //--------------------
        static void Apply(List<GameObject> roots, string setting)
        {
            string[] kv = setting.Split(new[] { '=' }, 2);
            string[] path = kv[0].Split('.');
            object target = roots.SelectMany(r => r.m_components).FirstOrDefault(c => c.GetType().Name == path[0]);
            for (int i = 1; target != null && i < path.Length; i++)
            {
                if (target is IList list && int.TryParse(path[i], out int n))
                {
                    // An element of an array or list given a length before: Type.field.N[.member]=value.
                    Type e = Serialization.ElementType(list.GetType());
                    if (i == path.Length - 1)
                    {
                        list[n] = Parse(kv[1], e);
                        return;
                    }
                    target = list[n] = list[n] ?? Activator.CreateInstance(e, true);
                    continue;
                }
                FieldInfo f = target.GetType().GetField(path[i], BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                if (f == null)
                {
                    target = null;
                    break;
                }
                if (i < path.Length - 1)
                {
                    object next = f.GetValue(target);
                    if (next == null)
                    {
                        next = Activator.CreateInstance(f.FieldType, true);
                        f.SetValue(target, next);
                    }
                    target = next;
                    continue;
                }
                GameObject named = roots.FirstOrDefault(r => r.name == kv[1]);
                if (named != null && typeof(Object).IsAssignableFrom(f.FieldType))
                {
                    f.SetValue(target, f.FieldType == typeof(GameObject) ? named : (object)named.GetComponent(f.FieldType));
                    return;
                }
                f.SetValue(target, typeof(Object).IsAssignableFrom(f.FieldType) ? At(roots[0], kv[1], f.FieldType) : Parse(kv[1], f.FieldType));
                return;
            }
            Debug.Log("Scene list: cannot set " + setting);
        }

        /// <summary>An object field set to a path: the object at that path under the first root (as the saved scene placed it).</summary>
        static object At(GameObject root, string path, Type type)
        {
            Transform t = root.transform.Find(path);
            return type == typeof(GameObject) ? t.gameObject : (object)t.GetComponent(type);
        }

        static object Parse(string text, Type type)
        {
            if (Serialization.ElementType(type) != null)
            {
                return Serialization.MakeList(type, int.Parse(text));
            }
            if (type.IsEnum)
            {
                return Enum.Parse(type, text);
            }
            if (type == typeof(string))
            {
                return text.StartsWith("\"") ? text.Trim('"') : text.Replace("_", " ");
            }
            return Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
        }

        //--------------------
        // What a saved scene gives an unset serialized field ([HideInInspector] ones are set by the code):
        // - a Unity object: a component of that type already in the scene (a listed script, or any script of the
        //   game's own), else a new child object named after the field holding that component (its own fields
        //   filled the same way, a few levels deep); a GameObject or Transform: a new child; an asset: a blank one;
        // - a [Serializable] class: a new instance, filled the same way; a text: ""; an array or list: empty,
        //   or its elements filled when the scene list gave it a length.
        //--------------------
        internal static void Fill(object target, int depth)
        {
            GameObject owner = (target as Component)?.gameObject;
            foreach (FieldInfo f in Serialization.Fields(target.GetType()))
            {
                if (f.IsDefined(typeof(HideInInspector)) || target is Transform)
                {
                    continue;
                }
                object v = f.GetValue(target);
                Type e = Serialization.ElementType(f.FieldType);
                if (e != null)
                {
                    IList list = (IList)v ?? Serialization.MakeList(f.FieldType, 0);
                    for (int i = 0; i < list.Count; i++)
                    {
                        list[i] = list[i] ?? Value(e, f.Name + i, owner, depth);
                        FillPlain(list[i], depth);
                    }
                    f.SetValue(target, list);
                }
                else if (v == null)
                {
                    f.SetValue(target, Value(f.FieldType, f.Name, owner, depth));
                }
                else
                {
                    FillPlain(v, depth);
                }
            }
        }

        /// <summary>A [Serializable] class already there (made by the code or the scene list) gets its unset fields too.</summary>
        static void FillPlain(object v, int depth)
        {
            if (v != null && !(v is Object) && !(v is string) && !v.GetType().IsValueType && v.GetType().IsDefined(typeof(SerializableAttribute), false) && depth < FillDepth)
            {
                Fill(v, depth + 1);
            }
        }

        static object Value(Type type, string name, GameObject owner, int depth)
        {
            if (type == typeof(string))
            {
                return "";
            }
            if (!typeof(Object).IsAssignableFrom(type))
            {
                if (type.IsValueType || depth >= FillDepth || type.IsAbstract || type.IsInterface)
                {
                    return type.IsValueType ? Activator.CreateInstance(type) : null;
                }
                object obj = Activator.CreateInstance(type, true);
                Fill(obj, depth + 1);
                return obj;
            }
            if (typeof(Texture).IsAssignableFrom(type))
            {
                return new Texture2D(2, 2) { name = name };
            }
            if (!typeof(Component).IsAssignableFrom(type) && type != typeof(GameObject))
            {
                return type.IsAbstract || type == typeof(Object) ? null : Activator.CreateInstance(type, true);
            }
            if (owner == null || depth >= FillDepth)
            {
                return null;
            }
            if (typeof(Component).IsAssignableFrom(type) && type != typeof(Transform))
            {
                Component found = InScene(owner, type);
                if (found != null)
                {
                    return found;
                }
            }
            GameObject child = Player.MakePlaceholderChild(owner, name);
            child.m_fill_depth = depth + 1;
            if (type == typeof(GameObject))
            {
                return child;
            }
            if (type == typeof(Transform))
            {
                return child.transform;
            }
            return Player.MakePlaceholderComponent(child, type);
        }

        /// <summary>
        /// A listed script (on a root object) of that type, or any script of the game's own, in the owner's scene; the
        /// persistent objects lend only the game's own scripts (an engine or NGUI field never takes their widgets).
        /// </summary>
        static Component InScene(GameObject owner, Type type)
        {
            Transform root = owner.transform.root;
            Scene scene = root.gameObject.m_scene;
            bool own = type.Assembly != typeof(Player).Assembly;
            IEnumerable<GameObject> objects = scene == Scene.Asset
                ? root.SelfAndDescendants().Select(t => t.gameObject)
                : Player.Objects.Where(o => o.scene == scene || own && o.scene == Scene.DontDestroyOnLoad);
            // An object made for one field is not what another field finds: in a saved scene each holds its own.
            return objects.Where(o => (own || o.transform.parent == null) && o.m_fill_depth == 0)
                .SelectMany(o => o.m_components).FirstOrDefault(c => type.IsInstanceOfType(c) && !c.m_destroyed);
        }
    }
}
