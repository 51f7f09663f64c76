// Stand-in for the Unity engine: GameObject, the holder of components in the scene hierarchy.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_components = new List<Component>();
        internal bool m_active_self = true;
        internal Scene m_scene;
        // Made by the engine in place of scene content that has no scene file (see Player.Fill):
        // children asked for by name or index and components asked for are made on demand.
        internal bool m_placeholder;
        internal int m_fill_depth;
        readonly Transform m_transform;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name)
        {
            this.name = name;
            m_scene = Scene.Active;
            m_transform = new Transform();
            m_transform.Attach(this);
            m_components.Add(m_transform);
            Player.Register(this);
        }

        public GameObject(string name, params Type[] components) : this(name)
        {
            foreach (Type t in components)
            {
                AddComponent(t);
            }
        }

        public Transform transform
        {
            get { return m_transform; }
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        public Scene scene
        {
            get { return transform.root.gameObject.m_scene; }
        }

        public bool activeSelf
        {
            get { return m_active_self; }
        }

        public bool activeInHierarchy
        {
            get
            {
                Transform p = transform.parent;
                // A prefab asset (Scene.Asset) is never active in a hierarchy.
                return !m_destroyed && m_active_self && (p == null ? m_scene != Scene.Asset : p.gameObject.activeInHierarchy);
            }
        }

        public void SetActive(bool value)
        {
            if (m_active_self == value)
            {
                return;
            }
            bool was = activeInHierarchy;
            m_active_self = value;
            Player.HierarchyActiveChanged(this, was);
        }

        //--------------------
        // Components
        //--------------------
        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type type)
        {
            return Player.AddComponent(this, type, true);
        }

        public T GetComponent<T>()
        {
            return (T)(object)GetComponent(typeof(T));
        }

        public Component GetComponent(Type type)
        {
            Component c = m_components.FirstOrDefault(x => type.IsInstanceOfType(x) && !x.m_destroyed);
            // A scene's own script (the first of its line) is in no other scene: elsewhere it is missing, as in Unity.
            if (c == null && m_placeholder && !SceneList.IsSceneScript(type))
            {
                c = Player.MakePlaceholderComponent(this, type);
            }
            return c;
        }

        public Component GetComponent(string type)
        {
            return m_components.FirstOrDefault(x => x.GetType().Name == type && !x.m_destroyed);
        }

        public T[] GetComponents<T>()
        {
            return m_components.Where(x => x is T && !x.m_destroyed).Cast<T>().ToArray();
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            return (T)(object)GetComponentInChildren(typeof(T), includeInactive);
        }

        public Component GetComponentInChildren(Type type, bool includeInactive = false)
        {
            Component c = Player.ComponentsInChildren(this, type, includeInactive).FirstOrDefault();
            // A missing component is made here on a placeholder even for a scene script, where
            // Unity gives null when no child has one.
            if (c == null && m_placeholder)
            {
                c = Player.MakePlaceholderComponent(this, type);
            }
            return c;
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            return Player.ComponentsInChildren(this, typeof(T), includeInactive).Cast<T>().ToArray();
        }

        //--------------------
        // Find: an active object by name, or by a path of names from a root.
        //--------------------
        public static GameObject Find(string name)
        {
            string[] path = name.TrimStart('/').Split('/');
            foreach (GameObject go in Player.Objects.Where(x => x.transform.parent == null && x.activeInHierarchy))
            {
                if (path.Length > 1)
                {
                    if (go.name == path[0])
                    {
                        Transform t = go.transform.FindExisting(string.Join("/", path.Skip(1)));
                        if (t != null && t.gameObject.activeInHierarchy)
                        {
                            return t.gameObject;
                        }
                    }
                    continue;
                }
                foreach (Transform t in go.transform.SelfAndDescendants())
                {
                    if (t.name == name && t.gameObject.activeInHierarchy)
                    {
                        return t.gameObject;
                    }
                }
            }
            return null;
        }
    }
}
