// Stand-in support for UnityEngine.MonoBehaviour (Unity engine): runs coroutines and Invoke calls frame by frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.StandIn
{
    internal static class Scheduler
    {
        static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
        sealed class Invocation { public MonoBehaviour Owner; public string Method; public float Due; public float Rate; public bool Dead; }
        static readonly List<Invocation> s_Invokes = new List<Invocation>();

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null) return null;
            if (!owner || !owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + (owner ? owner.name : "null") + "' is inactive!");
                return null;
            }
            var c = new Coroutine { m_Owner = owner, m_Routine = routine };
            c.m_Stack.Push(routine);
            s_Coroutines.Add(c);
            Step(c);
            return c;
        }

        // Runs the coroutine until its next wait.
        static void Step(Coroutine c)
        {
            while (!c.m_Done)
            {
                IEnumerator top = c.m_Stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); Finish(c); return; }
                if (c.m_Done) return;   // stopped from inside
                if (!moved)
                {
                    c.m_Stack.Pop();
                    if (c.m_Stack.Count == 0) { Finish(c); return; }
                    continue;
                }
                object cur = top.Current;
                c.m_YieldFrame = Time.frameCount;
                switch (cur)
                {
                    case Coroutine other:
                        if (other.m_Done) continue;
                        c.m_Wait = other; other.m_Waiters.Add(c); return;
                    case IEnumerator nested:
                        c.m_Stack.Push(nested); continue;
                    case WaitForSeconds w:
                        c.m_Wait = w; c.m_Until = Time.time + w.m_Seconds; return;
                    default:
                        // Any other yielded object, WaitForFixedUpdate among them, goes here and
                        // resumes after the next frame's Update in this stub, unlike Unity, which
                        // resumes WaitForFixedUpdate after the next FixedUpdate.
                        c.m_Wait = cur; return;
                }
            }
        }

        static void Finish(Coroutine c)
        {
            if (c.m_Done) return;
            c.m_Done = true;
            c.m_Stack.Clear();
            s_Coroutines.Remove(c);
            foreach (Coroutine w in c.m_Waiters.ToArray())
                if (!w.m_Done && w.m_Wait == c) { w.m_Wait = null; Step(w); }
            c.m_Waiters.Clear();
        }

        static bool Alive(Coroutine c) => c.m_Owner && c.m_Owner.gameObject.activeInHierarchy;

        // phase: 0 after Update, 1 end of frame
        internal static void Resume(int phase)
        {
            foreach (Coroutine c in s_Coroutines.ToArray())
            {
                if (c.m_Done) continue;
                if (!Alive(c)) { Kill(c); continue; }
                object w = c.m_Wait;
                bool go;
                if (w is Coroutine) go = false;
                else if (phase == 1) go = w is WaitForEndOfFrame;
                else if (w is WaitForEndOfFrame) go = false;
                else if (w is WaitForSeconds) go = Time.time >= c.m_Until && c.m_YieldFrame < Time.frameCount;
                else if (w is AsyncOperation op) go = op.isDone;
                else go = c.m_YieldFrame < Time.frameCount;
                if (go) { c.m_Wait = null; Step(c); }
            }
        }

        static void Kill(Coroutine c)
        {
            c.m_Done = true; c.m_Stack.Clear(); s_Coroutines.Remove(c);
        }

        internal static void Stop(MonoBehaviour owner, Coroutine routine) { if (routine != null && routine.m_Owner == owner) Kill(routine); }
        internal static void Stop(MonoBehaviour owner, IEnumerator routine)
        {
            foreach (Coroutine c in s_Coroutines.ToArray()) if (c.m_Owner == owner && c.m_Routine == routine) Kill(c);
        }
        internal static void StopAll(MonoBehaviour owner)
        {
            foreach (Coroutine c in s_Coroutines.ToArray()) if (c.m_Owner == owner) Kill(c);
        }

        internal static void Invoke(MonoBehaviour owner, string method, float time, float rate)
        {
            s_Invokes.Add(new Invocation { Owner = owner, Method = method, Due = Time.time + time, Rate = rate });
        }
        internal static void CancelInvoke(MonoBehaviour owner, string method)
        {
            foreach (Invocation i in s_Invokes) if (i.Owner == owner && (method == null || i.Method == method)) i.Dead = true;
            s_Invokes.RemoveAll(i => i.Dead);
        }

        internal static void RunInvokes()
        {
            foreach (Invocation i in s_Invokes.ToArray())
            {
                if (i.Dead) continue;
                if (!i.Owner) { i.Dead = true; continue; }
                if (Time.time < i.Due) continue;
                // A rate of zero or less makes this a single call in this stub, while Unity's
                // InvokeRepeating throws for a repeat rate that small instead of calling once.
                if (i.Rate > 0f) i.Due += i.Rate; else i.Dead = true;
                MethodInfo m = Messages.Find(i.Owner.GetType(), i.Method, 0);
                if (m == null) { Debug.LogError("Trying to Invoke method: " + i.Owner.GetType().Name + "." + i.Method + " couldn't be called."); i.Dead = true; continue; }
                Messages.Call(i.Owner, m, null);
            }
            s_Invokes.RemoveAll(i => i.Dead);
        }

        internal static void Forget(MonoBehaviour owner)
        {
            StopAll(owner);
            CancelInvoke(owner, null);
        }
    }
}
