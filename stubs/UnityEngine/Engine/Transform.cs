// Stand-in for the Unity engine: Transform, the hierarchy. World positions follow the parents' positions
// and scales; rotations are kept but not applied to positions (the 2D screens don't rotate their parents).
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        Transform m_parent;
        internal readonly List<Transform> m_children = new List<Transform>();

        public Vector3 localPosition = Vector3.zero;
        public Vector3 localScale = Vector3.one;
        public Vector3 localEulerAngles = Vector3.zero;

        public Transform parent
        {
            get { return m_parent; }
            set { SetParent(value, true); }
        }

        public Transform root
        {
            get { return m_parent == null ? this : m_parent.root; }
        }

        public int childCount
        {
            get { return m_children.Count; }
        }

        public Vector3 lossyScale
        {
            get { return m_parent == null ? localScale : Vector3.Scale(m_parent.lossyScale, localScale); }
        }

        public Vector3 position
        {
            get { return m_parent == null ? localPosition : m_parent.TransformPoint(localPosition); }
            set { localPosition = m_parent == null ? value : m_parent.InverseTransformPoint(value); }
        }

        public Vector3 TransformPoint(Vector3 p)
        {
            return position + Vector3.Scale(lossyScale, p);
        }

        public Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 s = lossyScale;
            Vector3 d = p - position;
            return new Vector3(s.x == 0 ? 0 : d.x / s.x, s.y == 0 ? 0 : d.y / s.y, s.z == 0 ? 0 : d.z / s.z);
        }

        internal void AttachTo(Transform p)
        {
            m_parent = p;
            p.m_children.Add(this);
        }

        public void SetParent(Transform p)
        {
            SetParent(p, true);
        }

        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (p == m_parent)
            {
                return;
            }
            Vector3 world = position;
            bool was = gameObject.activeInHierarchy;
            if (m_parent != null)
            {
                m_parent.m_children.Remove(this);
            }
            m_parent = p;
            if (p != null)
            {
                p.m_children.Add(this);
            }
            else
            {
                // Unparenting moves the object into the active scene; in Unity it stays in the
                // scene its former parent was in.
                gameObject.m_scene = Scene.Active;
            }
            if (worldPositionStays)
            {
                position = world;
            }
            Player.HierarchyActiveChanged(gameObject, was);
        }

        //--------------------
        // Children (a placeholder makes the children that the code asks for)
        //--------------------
        public Transform GetChild(int index)
        {
            while (gameObject.m_placeholder && index >= m_children.Count)
            {
                Player.MakePlaceholderChild(gameObject, "Child" + m_children.Count);
            }
            // An index out of range throws ArgumentOutOfRangeException from the list, while Unity
            // throws a UnityException.
            return m_children[index];
        }

        public Transform Find(string name)
        {
            Transform t = FindExisting(name);
            // On a placeholder, each missing path part is created instead of giving the null that
            // Unity returns.
            if (t == null && gameObject.m_placeholder)
            {
                t = this;
                foreach (string part in name.Split('/'))
                {
                    t = t.FindExisting(part) ?? Player.MakePlaceholderChild(t.gameObject, part).transform;
                }
            }
            return t;
        }

        public Transform FindChild(string name)
        {
            return Find(name);
        }

        internal Transform FindExisting(string name)
        {
            Transform t = this;
            foreach (string part in name.Split('/'))
            {
                t = t.m_children.FirstOrDefault(c => c.name == part);
                if (t == null)
                {
                    return null;
                }
            }
            return t;
        }

        internal IEnumerable<Transform> SelfAndDescendants()
        {
            yield return this;
            foreach (Transform c in m_children.ToArray())
            {
                foreach (Transform d in c.SelfAndDescendants())
                {
                    yield return d;
                }
            }
        }

        public int GetSiblingIndex()
        {
            // A root transform gives 0 here; Unity returns its index among the scene's root
            // objects.
            return m_parent == null ? 0 : m_parent.m_children.IndexOf(this);
        }

        public IEnumerator GetEnumerator()
        {
            return m_children.ToList().GetEnumerator();
        }
    }
}
