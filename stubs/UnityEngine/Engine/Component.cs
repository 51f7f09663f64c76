// Stand-in for the Unity engine: Component, Behaviour and MonoBehaviour (messages, coroutines, Invoke).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Component : Object
    {
        GameObject m_game_object;

        internal void Attach(GameObject go)
        {
            m_game_object = go;
        }

        public GameObject gameObject
        {
            get { return m_game_object; }
        }

        public Transform transform
        {
            get { return m_game_object.transform; }
        }

        public override string name
        {
            get { return m_game_object.name; }
            set { m_game_object.name = value; }
        }

        public T GetComponent<T>()
        {
            return m_game_object.GetComponent<T>();
        }

        public Component GetComponent(Type type)
        {
            return m_game_object.GetComponent(type);
        }

        public T[] GetComponents<T>()
        {
            return m_game_object.GetComponents<T>();
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            return m_game_object.GetComponentInChildren<T>(includeInactive);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            return m_game_object.GetComponentsInChildren<T>(includeInactive);
        }
    }

    public class Behaviour : Component
    {
        bool m_enabled = true;

        public bool enabled
        {
            get { return m_enabled; }
            set
            {
                if (m_enabled != value)
                {
                    m_enabled = value;
                    Player.EnabledChanged(this);
                }
            }
        }

        internal void SetEnabledSilently(bool value)
        {
            m_enabled = value;
        }

        public bool isActiveAndEnabled
        {
            get { return m_enabled && gameObject.activeInHierarchy; }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool m_awoken;
        internal bool m_started;
        internal bool m_on_enable_called;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return Player.StartCoroutine(this, routine);
        }

        public Coroutine StartCoroutine(string methodName, object value = null)
        {
            return StartCoroutine((IEnumerator)Player.Message(GetType(), methodName, value == null ? 0 : 1).Invoke(this, value == null ? null : new[] { value }));
        }

        public void StopAllCoroutines()
        {
            Player.StopCoroutines(this);
        }

        /// <summary>
        /// Runs as a coroutine, so StopAllCoroutines here also cancels it; in Unity only
        /// CancelInvoke does.
        /// </summary>
        public void Invoke(string methodName, float time)
        {
            Player.StartCoroutine(this, InvokeLater(methodName, time));
        }

        IEnumerator InvokeLater(string methodName, float time)
        {
            yield return new WaitForSeconds(time);
            Player.SendMessage(this, methodName);
        }

        public static void print(object message)
        {
            Debug.Log(message);
        }
    }
}
