// Stand-in for the Unity engine: coroutines and what they wait for (null, WaitForSeconds, WaitForEndOfFrame,
// nested IEnumerators and coroutines, WWW and AsyncOperation).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_seconds;

        public WaitForSeconds(float seconds)
        {
            m_seconds = seconds;
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; } = true;
        /// <summary>
        /// Only 0 or 1 can be read here, where Unity also reports values in between while the
        /// operation runs.
        /// </summary>
        public float progress { get { return isDone ? 1 : 0; } }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour m_owner;
        readonly Stack<IEnumerator> m_stack = new Stack<IEnumerator>();
        object m_wait;
        float m_wait_until;
        internal bool m_done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            m_owner = owner;
            m_stack.Push(routine);
        }

        internal void Stop()
        {
            m_done = true;
        }

        /// <summary>Whether what the coroutine waits for has come; end-of-frame waits resume after LateUpdate.</summary>
        internal bool Ready(bool endOfFrame)
        {
            if (m_wait is WaitForEndOfFrame)
            {
                return endOfFrame;
            }
            if (endOfFrame)
            {
                return false;
            }
            switch (m_wait)
            {
                case WaitForSeconds _:
                    return Time.time >= m_wait_until;
                case Coroutine c:
                    return c.m_done;
                case WWW w:
                    return w.isDone;
                case AsyncOperation a:
                    return a.isDone;
                default:
                    return true;
            }
        }

        /// <summary>Runs until the next yield; a yielded IEnumerator runs at once, nested.</summary>
        internal void Step()
        {
            while (!m_done && m_stack.Count > 0)
            {
                IEnumerator top = m_stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (System.Exception e)
                {
                    Debug.LogException(e);
                    m_done = true;
                    return;
                }
                if (!more)
                {
                    m_stack.Pop();
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator nested)
                {
                    m_stack.Push(nested);
                    continue;
                }
                m_wait = y;
                if (y is WaitForSeconds s)
                {
                    m_wait_until = Time.time + s.m_seconds;
                }
                return;
            }
            m_done = true;
        }
    }
}
