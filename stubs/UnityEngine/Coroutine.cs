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
        internal readonly float _seconds;

        public WaitForSeconds(float seconds)
        {
            _seconds = seconds;
        }
    }

    public class AsyncOperation : YieldInstruction
    {
        internal bool _done = true;
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour _owner;
        internal bool _done;
        private readonly Stack<IEnumerator> _stack = new Stack<IEnumerator>();
        private object _wait;
        private int _resume_frame;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            _owner = owner;
            _stack.Push(routine);
        }

        internal bool Ready(int frame)
        {
            if (frame < _resume_frame)
                return false;
            if (_wait is Coroutine c)
                return c._done;
            if (_wait is AsyncOperation op)
                return op._done;
            return true;
        }

        internal void Step()
        {
            try
            {
                while (_stack.Count > 0 && !_done)
                {
                    IEnumerator e = _stack.Peek();
                    if (!e.MoveNext())
                    {
                        _stack.Pop();
                        continue;
                    }
                    object y = e.Current;
                    if (y is IEnumerator nested)
                    {
                        _stack.Push(nested);
                        continue;
                    }
                    _wait = y;
                    WaitForSeconds w = y as WaitForSeconds;
                    _resume_frame = Engine.frame + (w != null ? Engine.Frames(w._seconds, 1) : 1);
                    return;
                }
            }
            catch (Exception ex)
            {
                Engine.Report(ex);
            }
            _done = true;
        }
    }
}
