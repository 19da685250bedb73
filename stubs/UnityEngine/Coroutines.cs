// Stand-in for the Unity engine: what a coroutine may yield (Coroutine, WaitForSeconds, AsyncOperation, CustomYieldInstruction).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    // A running coroutine: a stack of iterators (a yielded IEnumerator runs on top until it ends) and what the top waits for.
    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour m_Owner;
        internal readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
        // The coroutine runs again no earlier than this frame and this game time, and only once m_WaitFor is over.
        internal int m_ResumeFrame;
        internal double m_ResumeTime;
        internal object m_WaitFor;
        internal bool m_Done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            m_Owner = owner;
            m_Stack.Push(routine);
        }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_Seconds;

        public WaitForSeconds(float seconds)
        {
            m_Seconds = seconds;
        }
    }

    // Waits while keepWaiting is true (WWW derives from it).
    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }

        public object Current
        {
            get
            {
                return null;
            }
        }

        public bool MoveNext()
        {
            return keepWaiting;
        }

        public virtual void Reset()
        {
        }
    }

    // A coroutine that yields it waits until isDone; the engine and its subclasses in this assembly set isDone.
    public class AsyncOperation : YieldInstruction
    {
        private bool m_AllowSceneActivation = true;

        public bool isDone { get; internal set; }

        public float progress { get; internal set; }

        // A scene load waits at progress 0.9 while this is false.
        public bool allowSceneActivation
        {
            get
            {
                return m_AllowSceneActivation;
            }
            set
            {
                m_AllowSceneActivation = value;
            }
        }

        internal void SetDone()
        {
            progress = 1f;
            isDone = true;
        }
    }

    // Resources.LoadAsync: done at once.
    public sealed class ResourceRequest : AsyncOperation
    {
        internal Object m_Asset;

        public Object asset
        {
            get
            {
                return m_Asset;
            }
        }
    }
}
