// Stand-in for Unity's UnityEngine.YieldInstruction, Coroutine, WaitForSeconds and AsyncOperation.
// A coroutine runs to its first yield when started, then resumes after the frame's Updates:
// `yield return null` on the next frame, WaitForSeconds once that much game time has passed,
// a nested IEnumerator runs to its end first, a Coroutine or AsyncOperation is waited for.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_Seconds;

        public WaitForSeconds(float seconds)
        {
            m_Seconds = seconds;
        }
    }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; } = true;
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour m_Owner;
        internal bool m_Done;
        private readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
        private object m_Wait;
        private int m_ResumeFrame;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            m_Owner = owner;
            m_Stack.Push(routine);
        }

        internal bool Ready(int frame)
        {
            if (frame < m_ResumeFrame)
                return false;
            if (m_Wait is Coroutine c)
                return c.m_Done;
            if (m_Wait is AsyncOperation op)
                return op.isDone;
            return true;
        }

        internal void Step()
        {
            try
            {
                while (m_Stack.Count > 0 && !m_Done)
                {
                    IEnumerator e = m_Stack.Peek();
                    if (!e.MoveNext())
                    {
                        m_Stack.Pop();
                        continue;
                    }
                    object y = e.Current;
                    if (y is IEnumerator nested)
                    {
                        m_Stack.Push(nested);
                        continue;
                    }
                    m_Wait = y;
                    WaitForSeconds w = y as WaitForSeconds;
                    m_ResumeFrame = Engine.frame + (w != null ? Engine.Frames(w.m_Seconds, 1) : 1);
                    return;
                }
            }
            catch (Exception ex)
            {
                Engine.Report(ex);
            }
            m_Done = true;
        }
    }
}
