// Stand-in for the Unity engine: YieldInstruction, WaitForSeconds, AsyncOperation and Coroutine handles.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_Seconds;
        public WaitForSeconds(float seconds) { m_Seconds = seconds; }
    }

    // Waited on by a coroutine until isDone.
    public class AsyncOperation : YieldInstruction
    {
        [NonSerialized] protected bool m_IsDone;
        public virtual bool isDone => m_IsDone;
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour m_Owner;
        internal readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
        internal object m_Wait;
        internal float m_WaitUntil;
        internal int m_YieldFrame;
        internal bool m_Done;
        internal Coroutine() { }
    }
}
