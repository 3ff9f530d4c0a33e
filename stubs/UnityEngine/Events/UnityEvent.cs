// Stand-in for Unity's UnityEngine.Events: UnityAction, UnityEvent and UnityEvent<T0>. Invoke
// calls the listeners in the order they were added.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    public abstract class UnityEventBase
    {
        internal readonly List<Delegate> _calls = new List<Delegate>();

        public void RemoveAllListeners()
        {
            _calls.Clear();
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call)
        {
            _calls.Add(call);
        }

        public void RemoveListener(UnityAction call)
        {
            _calls.RemoveAll(d => d.Equals(call));
        }

        /// <summary>
        /// Only listeners added in code are called here; Unity's UnityEvent also calls the
        /// persistent listeners set in the Inspector, which this stub has no way to hold.
        /// </summary>
        public void Invoke()
        {
            foreach (Delegate d in _calls.ToArray())
                ((UnityAction)d)();
        }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call)
        {
            _calls.Add(call);
        }

        public void Invoke(T0 arg0)
        {
            foreach (Delegate d in _calls.ToArray())
                ((UnityAction<T0>)d)(arg0);
        }
    }
}
