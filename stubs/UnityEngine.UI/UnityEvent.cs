// Stand-in for UnityEngine.Events (Unity engine): UnityAction delegates and UnityEvent with its listeners, invoked in order.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    [Serializable]
    public abstract class UnityEventBase
    {
        private readonly List<Delegate> m_Listeners = new List<Delegate>();

        protected void AddDelegate(Delegate call)
        {
            if (call != null)
                m_Listeners.Add(call);
        }

        // Listeners added or removed while the event runs take effect from the next Invoke, as in Unity.
        protected Delegate[] Listeners()
        {
            return m_Listeners.ToArray();
        }

        /// <summary>
        /// Unity clears only listeners added in code and keeps those set in the inspector; this
        /// stub has only the former.
        /// </summary>
        public void RemoveAllListeners()
        {
            m_Listeners.Clear();
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        /// <summary>
        /// Unlike Unity's events, these have no RemoveListener.
        /// </summary>
        public void AddListener(UnityAction call) { AddDelegate(call); }

        public void Invoke()
        {
            foreach (Delegate d in Listeners())
                ((UnityAction)d)();
        }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) { AddDelegate(call); }

        public void Invoke(T0 arg0)
        {
            foreach (Delegate d in Listeners())
                ((UnityAction<T0>)d)(arg0);
        }
    }

    [Serializable]
    public class UnityEvent<T0, T1> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1> call) { AddDelegate(call); }

        public void Invoke(T0 arg0, T1 arg1)
        {
            foreach (Delegate d in Listeners())
                ((UnityAction<T0, T1>)d)(arg0, arg1);
        }
    }
}
