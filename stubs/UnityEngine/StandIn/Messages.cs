// Stand-in support for Unity's message calls (Unity engine): finds Awake, Update, SendMessage targets ... by name, private ones too, as Unity does.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.StandIn
{
    internal static class Messages
    {
        const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly Dictionary<(Type, string, int), MethodInfo> s_Cache = new Dictionary<(Type, string, int), MethodInfo>();

        // argCount -1: any method of that name with 0 or 1 parameter
        internal static MethodInfo Find(Type type, string name, int argCount)
        {
            var key = (type, name, argCount);
            if (s_Cache.TryGetValue(key, out MethodInfo found)) return found;
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(Flags))
                {
                    if (m.Name != name || m.IsGenericMethodDefinition) continue;
                    int n = m.GetParameters().Length;
                    if (argCount < 0 ? n <= 1 : n == argCount) { found = m; break; }
                }
                if (found != null) break;
            }
            s_Cache[key] = found;
            return found;
        }

        // Calls a message; an exception is logged and ends only this call.
        internal static object Call(object target, MethodInfo m, object[] args)
        {
            try { return m.Invoke(target, args); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
            catch (Exception e) { Debug.LogException(e); }
            return null;
        }

        internal static void Message(MonoBehaviour b, string name)
        {
            MethodInfo m = Find(b.GetType(), name, 0);
            if (m == null) return;
            object r = Call(b, m, null);
            if (r is System.Collections.IEnumerator e && b) Scheduler.Start(b, e);
        }

        internal static bool Has(MonoBehaviour b, string name) => Find(b.GetType(), name, 0) != null;

        // Calls the named method on every script of the object, as SendMessage does; none need receive it.
        internal static void Send(GameObject go, string name, object value)
        {
            foreach (Component c in go.m_Components.ToArray())
            {
                if (!(c is MonoBehaviour b) || c.m_Destroyed) continue;
                MethodInfo m = Find(b.GetType(), name, -1);
                if (m != null) Call(b, m, m.GetParameters().Length == 1 ? new[] { value } : null);
            }
        }
    }
}
