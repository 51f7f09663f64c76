// Stand-in for the Unity engine: Object, the base of every engine object, with Unity's "destroyed is null" rule.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public class Object
    {
        static int s_next_id;
        readonly int m_id = ++s_next_id;
        string m_name;
        internal bool m_destroyed;

        public virtual string name
        {
            get { return m_name; }
            set { m_name = value; }
        }

        public int GetInstanceID()
        {
            return m_id;
        }

        public override string ToString()
        {
            return name + " (" + GetType().Name + ")";
        }

        public override bool Equals(object other)
        {
            return ReferenceEquals(this, other) || (other == null && m_destroyed);
        }

        public override int GetHashCode()
        {
            return m_id;
        }

        // Unity: a destroyed object compares equal to null.
        static bool IsNull(Object o)
        {
            return ReferenceEquals(o, null) || o.m_destroyed;
        }

        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            if (an || bn)
            {
                return an && bn;
            }
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public static implicit operator bool(Object o)
        {
            return !IsNull(o);
        }

        //--------------------
        // Destroy: the object goes at the end of the frame.
        //--------------------
        public static void Destroy(Object obj, float t = 0.0f)
        {
            if (!IsNull(obj))
            {
                Player.ScheduleDestroy(obj, t);
            }
        }

        public static void DestroyObject(Object obj, float t = 0.0f)
        {
            Destroy(obj, t);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go != null)
            {
                // The given object's root is moved, so a child carries its whole tree, where Unity
                // works only on root objects and warns otherwise.
                go.transform.root.gameObject.m_scene = Scene.DontDestroyOnLoad;
            }
        }

        //--------------------
        // Instantiate: a deep copy of the object's tree; references inside the tree point at the copies.
        //--------------------
        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Player.Clone(original, null);
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            return (T)Player.Clone(original, parent);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            T copy = (T)Player.Clone(original, null);
            GameObject go = copy as GameObject ?? (copy as Component)?.gameObject;
            if (go != null)
            {
                // Only the position is set and the rotation argument is ignored, where Unity
                // applies both.
                go.transform.position = position;
            }
            return copy;
        }

        public static Object Instantiate(Object original)
        {
            return Player.Clone(original, null);
        }

        //--------------------
        // Find: active objects of the loaded scenes only.
        //--------------------
        public static Object FindObjectOfType(Type type)
        {
            return Player.FindObjectsOfType(type).FirstOrDefault();
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            return (T)FindObjectOfType(typeof(T));
        }

        public static Object[] FindObjectsOfType(Type type)
        {
            return Player.FindObjectsOfType(type).ToArray();
        }
    }
}
