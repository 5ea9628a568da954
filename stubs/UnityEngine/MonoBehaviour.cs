// Stand-in for UnityEngine.MonoBehaviour (Unity engine): script base with lifecycle, coroutines and Invoke.
using System.Collections;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool m_Awoken, m_Started, m_OnEnableCalled;

        public Coroutine StartCoroutine(IEnumerator routine) => Scheduler.Start(this, routine);
        public void StopCoroutine(Coroutine routine) => Scheduler.Stop(this, routine);
        public void StopCoroutine(IEnumerator routine) => Scheduler.Stop(this, routine);
        // stops only coroutines started by their method's name, and none is started so
        public void StopCoroutine(string methodName) { }
        public void StopAllCoroutines() => Scheduler.StopAll(this);

        public void Invoke(string methodName, float time) => Scheduler.Invoke(this, methodName, time, -1f);
        public void InvokeRepeating(string methodName, float time, float repeatRate) => Scheduler.Invoke(this, methodName, time, repeatRate);

    }
}
