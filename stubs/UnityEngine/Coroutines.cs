// Stand-in for UnityEngine yield instructions (Coroutine, WaitForSeconds, WaitForEndOfFrame, CustomYieldInstruction, AsyncOperation) (Unity engine).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour m_Owner;
        internal IEnumerator m_Routine;
        internal readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
        internal bool m_Done;
        internal object m_Wait;            // what the coroutine waits on
        internal float m_Until;            // for WaitForSeconds
        internal int m_YieldFrame;         // frame of the last yield
        internal readonly List<Coroutine> m_Waiters = new List<Coroutine>();
        internal Coroutine() { }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_Seconds;
        public WaitForSeconds(float seconds) { m_Seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }


    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public virtual void Reset() { }
    }



    public class AsyncOperation : YieldInstruction
    {
        internal bool m_Done;
        public bool isDone => m_Done;
        internal void Finish()
        {
            if (m_Done) return;
            m_Done = true;
        }

        // a load request ends in a later frame, as Unity's does: at the start of the next frame (Engine.RunFrame)
        static readonly List<AsyncOperation> s_Loads = new List<AsyncOperation>();
        internal void FinishNextFrame() => s_Loads.Add(this);
        internal static void FinishLoads()
        {
            AsyncOperation[] due = s_Loads.ToArray();
            s_Loads.Clear();
            foreach (AsyncOperation op in due) op.Finish();
        }
    }
}
