// Stand-in for the Unity engine: the player's frame loop. It keeps the objects, calls the message methods by
// name in Unity's order, runs coroutines, destroys at the end of the frame and changes scenes.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static partial class Player
    {
        public const float FrameTime = 1.0f / 60.0f;

        static readonly List<GameObject> s_objects = new List<GameObject>();
        static readonly List<Coroutine> s_coroutines = new List<Coroutine>();
        static readonly List<KeyValuePair<Object, float>> s_destroy = new List<KeyValuePair<Object, float>>();
        static readonly ConcurrentQueue<Action> s_posted = new ConcurrentQueue<Action>();
        static readonly Dictionary<string, MethodInfo> s_methods = new Dictionary<string, MethodInfo>();

        /// <summary>Set by Application.Quit; the host ends its loop.</summary>
        public static bool QuitRequested { get; internal set; }

        internal static IEnumerable<GameObject> Objects
        {
            get { return s_objects.Where(o => !o.m_destroyed).ToArray(); }
        }

        internal static void Register(GameObject go)
        {
            s_objects.Add(go);
        }

        /// <summary>Hands an action from another thread to the frame loop (start of the next frame).</summary>
        public static void Post(Action action)
        {
            s_posted.Enqueue(action);
        }

        //--------------------
        // Start: the first scene of the list, or the one named.
        //--------------------
        /// <summary>
        /// A fresh start at a scene, as the editor's Play button with that scene open. The first scene's other
        /// root objects (the persistent systems it lists after its own) come first, as if it had run before.
        /// </summary>
        public static void Start(string scene = null)
        {
            Reset();
            string first = SceneList.Names.FirstOrDefault();
            if (scene != null && scene != first)
            {
                SceneManager.StartAt(scene);
                SceneList.BuildSystems(first);
            }
            SceneManager.LoadScene(scene ?? first);
            SceneManager.ApplyPending();
        }

        /// <summary>Ends every object and forgets the scenes, so that a new Start begins afresh.</summary>
        public static void Reset()
        {
            // The scene's objects go first, as when a scene is left; the persistent ones after them.
            foreach (GameObject go in s_objects.ToArray().OrderBy(o => o.m_scene == Scene.DontDestroyOnLoad))
            {
                DestroyNow(go);
            }
            s_objects.Clear();
            s_coroutines.Clear();
            s_destroy.Clear();
            while (s_posted.TryDequeue(out _))
            {
            }
            SceneManager.ResetScenes();
            Time.Reset();
            Input.Reset();
            QuitRequested = false;
        }

        //--------------------
        // One frame: Unity's order of events.
        //--------------------
        public static void Frame()
        {
            Time.Advance();
            Input.BeginFrame();
            while (s_posted.TryDequeue(out Action a))
            {
                // A network answer's callback that throws is logged, as an exception in a message method is.
                try
                {
                    a();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
            foreach (MonoBehaviour mb in Behaviours())
            {
                if (!mb.m_started && mb.m_awoken && mb.isActiveAndEnabled)
                {
                    mb.m_started = true;
                    object r = Call(mb, "Start");
                    if (r is IEnumerator e)
                    {
                        StartCoroutine(mb, e);
                    }
                }
            }
            // FixedUpdate runs exactly once per frame, before Update, whereas Unity runs it once
            // for each fixed step that fits into the elapsed time, which can be none or several.
            Each("FixedUpdate");
            Each("Update");
            StepCoroutines(false);
            Each("LateUpdate");
            StepCoroutines(true);
            EndOfFrame();
            SceneManager.ApplyPending();
        }

        static IEnumerable<MonoBehaviour> Behaviours()
        {
            return s_objects.ToArray().SelectMany(o => o.m_components.ToArray()).OfType<MonoBehaviour>();
        }

        static void Each(string message)
        {
            foreach (MonoBehaviour mb in Behaviours())
            {
                if (mb.m_started && !mb.m_destroyed && mb.isActiveAndEnabled)
                {
                    Call(mb, message);
                }
            }
        }

        //--------------------
        // Message methods, found by name, private ones too, also on base classes.
        //--------------------
        internal static MethodInfo Message(Type type, string name, int arguments = 0)
        {
            string key = type.FullName + ":" + name + ":" + arguments;
            if (!s_methods.TryGetValue(key, out MethodInfo m))
            {
                for (Type t = type; t != null && m == null; t = t.BaseType)
                {
                    m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(x => x.Name == name && x.GetParameters().Length == arguments);
                }
                s_methods[key] = m;
            }
            return m;
        }

        internal static object Call(MonoBehaviour mb, string message)
        {
            MethodInfo m = Message(mb.GetType(), message);
            if (m == null)
            {
                return null;
            }
            try
            {
                return m.Invoke(mb, null);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
                return null;
            }
        }

        internal static void SendMessage(MonoBehaviour mb, string message)
        {
            if (Message(mb.GetType(), message) == null)
            {
                Debug.LogError("SendMessage " + message + " has no receiver on " + mb.name);
            }
            Call(mb, message);
        }

        //--------------------
        // Components and activation
        //--------------------
        internal static Component AddComponent(GameObject go, Type type, bool awake)
        {
            foreach (RequireComponent rc in type.GetCustomAttributes<RequireComponent>(true))
            {
                if (go.m_components.All(c => !rc.m_type.IsInstanceOfType(c)))
                {
                    AddComponent(go, rc.m_type, awake);
                }
            }
            Component comp = (Component)Activator.CreateInstance(type, true);
            comp.Attach(go);
            go.m_components.Add(comp);
            if (awake && go.activeInHierarchy)
            {
                Activate(comp);
            }
            return comp;
        }

        static void Activate(Component comp)
        {
            if (comp is Animator animator && animator.enabled && comp.gameObject.activeInHierarchy)
            {
                animator.Restart();
            }
            if (comp is MonoBehaviour mb && !mb.m_destroyed && mb.gameObject.activeInHierarchy)
            {
                if (!mb.m_awoken)
                {
                    mb.m_awoken = true;
                    Call(mb, "Awake");
                }
                if (mb.enabled && !mb.m_on_enable_called && mb.gameObject.activeInHierarchy)
                {
                    mb.m_on_enable_called = true;
                    Call(mb, "OnEnable");
                }
            }
        }

        static void Deactivate(Component comp)
        {
            if (comp is MonoBehaviour mb && mb.m_on_enable_called)
            {
                mb.m_on_enable_called = false;
                Call(mb, "OnDisable");
            }
        }

        /// <summary>Awake and OnEnable (or OnDisable) for the tree whose activeInHierarchy changed.</summary>
        internal static void HierarchyActiveChanged(GameObject go, bool was)
        {
            if (go.activeInHierarchy == was)
            {
                return;
            }
            foreach (Transform t in go.transform.SelfAndDescendants())
            {
                foreach (Component c in t.gameObject.m_components.ToArray())
                {
                    if (was)
                    {
                        Deactivate(c);
                        StopCoroutines(c as MonoBehaviour);
                    }
                    else
                    {
                        Activate(c);
                    }
                }
            }
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (b.enabled)
            {
                Activate(b);
            }
            else
            {
                Deactivate(b);
            }
        }

        /// <summary>Awake and OnEnable for objects built inactive-first (scenes, prefab copies).</summary>
        internal static void ActivateTree(GameObject go)
        {
            if (!go.activeInHierarchy)
            {
                return;
            }
            foreach (Transform t in go.transform.SelfAndDescendants())
            {
                foreach (Component c in t.gameObject.m_components.ToArray())
                {
                    Activate(c);
                }
            }
        }

        internal static IEnumerable<Component> ComponentsInChildren(GameObject go, Type type, bool includeInactive)
        {
            return go.transform.SelfAndDescendants()
                .Where(t => includeInactive || t.gameObject.activeInHierarchy)
                .SelectMany(t => t.gameObject.m_components)
                .Where(c => type.IsInstanceOfType(c) && !c.m_destroyed);
        }

        internal static IEnumerable<Object> FindObjectsOfType(Type type)
        {
            return Objects.Where(o => o.activeInHierarchy)
                .SelectMany(o => typeof(GameObject).IsAssignableFrom(type) ? new Object[] { o } : o.m_components.Where(type.IsInstanceOfType).Cast<Object>());
        }

        //--------------------
        // Destroy at the end of the frame
        //--------------------
        internal static void ScheduleDestroy(Object obj, float delay)
        {
            s_destroy.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
        }

        static void EndOfFrame()
        {
            foreach (var entry in s_destroy.ToArray())
            {
                if (entry.Value <= Time.time)
                {
                    s_destroy.Remove(entry);
                    DestroyNow(entry.Key);
                }
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj == null)
            {
                return;
            }
            if (obj is GameObject go)
            {
                foreach (Transform t in go.transform.SelfAndDescendants().Reverse())
                {
                    foreach (Component c in t.gameObject.m_components.ToArray())
                    {
                        DestroyComponent(c);
                    }
                    t.gameObject.m_destroyed = true;
                    s_objects.Remove(t.gameObject);
                }
                go.transform.parent?.m_children.Remove(go.transform);
            }
            else if (obj is Component c && !(obj is Transform))
            {
                DestroyComponent(c);
                c.gameObject.m_components.Remove(c);
            }
            else
            {
                // A Transform falls into this branch and is only marked destroyed, whereas Unity
                // refuses to destroy a Transform and logs an error.
                obj.m_destroyed = true;
            }
        }

        static void DestroyComponent(Component c)
        {
            Deactivate(c);
            StopCoroutines(c as MonoBehaviour);
            if (c is MonoBehaviour mb && mb.m_awoken)
            {
                Call(mb, "OnDestroy");
            }
            c.m_destroyed = true;
        }

        //--------------------
        // Coroutines
        //--------------------
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine co = new Coroutine(owner, routine);
            s_coroutines.Add(co);
            co.Step();
            return co;
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            if (owner != null)
            {
                foreach (Coroutine co in s_coroutines.Where(c => c.m_owner == owner).ToArray())
                {
                    co.Stop();
                }
            }
        }

        static void StepCoroutines(bool endOfFrame)
        {
            foreach (Coroutine co in s_coroutines.ToArray())
            {
                if (!co.m_done && co.Ready(endOfFrame))
                {
                    co.Step();
                }
            }
            s_coroutines.RemoveAll(c => c.m_done);
        }

        //--------------------
        // Instantiate: a deep copy; references inside the copied tree point at the copies.
        //--------------------
        internal static Object Clone(Object original, Transform parent)
        {
            if (original == null)
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            GameObject src = original as GameObject ?? (original as Component)?.gameObject;
            if (src == null)
            {
                // An object outside any GameObject is a shallow member copy that keeps its name,
                // whereas Unity's Instantiate copies its serialized data and appends "(Clone)" to
                // the name.
                return (Object)original.GetType().GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(original, null);
            }
            var map = new Dictionary<Object, Object>();
            GameObject copy = CopyTree(src, map);
            copy.name = src.name + "(Clone)";
            copy.m_scene = Scene.Active;
            foreach (var pair in map)
            {
                if (pair.Key is Component from && !(from is Transform))
                {
                    Serialization.CopyFields(from, pair.Value, map);
                }
            }
            copy.transform.SetParent(parent, false);
            ActivateTree(copy);
            return original is GameObject ? copy : map[original];
        }

        static GameObject CopyTree(GameObject src, Dictionary<Object, Object> map)
        {
            GameObject go = new GameObject(src.name);
            go.m_active_self = src.m_active_self;
            go.m_placeholder = src.m_placeholder;
            go.m_fill_depth = src.m_fill_depth;
            map[src] = go;
            map[src.transform] = go.transform;
            go.transform.localPosition = src.transform.localPosition;
            go.transform.localScale = src.transform.localScale;
            go.transform.localEulerAngles = src.transform.localEulerAngles;
            foreach (Component c in src.m_components.Where(c => !(c is Transform)))
            {
                Component cc = (Component)Activator.CreateInstance(c.GetType(), true);
                cc.Attach(go);
                go.m_components.Add(cc);
                if (c is Behaviour b && !b.enabled)
                {
                    ((Behaviour)cc).SetEnabledSilently(false);
                }
                map[c] = cc;
            }
            foreach (Transform child in src.transform.m_children)
            {
                GameObject cg = CopyTree(child.gameObject, map);
                cg.transform.AttachTo(go.transform);
            }
            return go;
        }

        //--------------------
        // Placeholders for scene content that has no scene file
        //--------------------
        internal static GameObject MakePlaceholderChild(GameObject parent, string name)
        {
            GameObject go = new GameObject(name);
            go.m_placeholder = true;
            go.m_fill_depth = parent.m_fill_depth + 1;
            go.transform.AttachTo(parent.transform);
            return go;
        }

        internal static Component MakePlaceholderComponent(GameObject go, Type type)
        {
            if (!typeof(Component).IsAssignableFrom(type) || type.IsAbstract || type == typeof(MonoBehaviour) || type == typeof(Component) || type == typeof(Behaviour))
            {
                return null;
            }
            Component c = AddComponent(go, type, false);
            SceneList.Fill(c, go.m_fill_depth);
            if (go.activeInHierarchy && !SceneList.Building)
            {
                Activate(c);
            }
            return c;
        }
    }
}
