// Stand-in support for UnityEngine.MonoBehaviour (Unity engine): Awake, OnEnable, OnDisable and OnDestroy in Unity's order on add, activation and destruction.
using System;
using System.Collections.Generic;

namespace UnityEngine.StandIn
{
    internal static class Lifecycle
    {
        internal static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
        static int s_Suspended;   // while > 0 (scene build, Instantiate) objects are put together without lifecycle calls

        internal static void Suspend() => s_Suspended++;
        internal static void Resume() => s_Suspended--;

        internal static Component AddComponent(GameObject go, Type type)
        {
            if (type == null || !typeof(Component).IsAssignableFrom(type) || type.IsAbstract)
            {
                Debug.LogError("AddComponent asking for invalid type " + type);
                return null;
            }
            foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (Type rt in req.m_Types)
                {
                    if (rt == null || go.GetComponent(rt) != null) continue;
                    if (rt == typeof(RectTransform)) MakeRect(go);
                    else if (!typeof(Transform).IsAssignableFrom(rt) && !rt.IsAbstract) AddComponent(go, rt);
                }
            if (typeof(Transform).IsAssignableFrom(type))
            {
                if (type == typeof(RectTransform)) MakeRect(go);
                return go.m_Transform;
            }
            var c = (Component)Activator.CreateInstance(type, true);
            Attach(go, c);
            Serialized.FillPlaceholders(c);
            if (s_Suspended == 0 && go.m_Scene != 0 && go.activeInHierarchy && c is MonoBehaviour b) Activate(b);
            return c;
        }

        internal static void Attach(GameObject go, Component c)
        {
            c.m_GameObject = go;
            go.m_Components.Add(c);
            if (c is MonoBehaviour b) s_Behaviours.Add(b);
        }

        // A plain Transform is swapped for a RectTransform, as Unity does for UI components.
        static void MakeRect(GameObject go)
        {
            if (go.m_Transform is RectTransform) return;
            Transform old = go.m_Transform;
            var rt = new RectTransform { m_GameObject = go, m_Parent = old.m_Parent, m_LocalPosition = old.m_LocalPosition, m_LocalRotation = old.m_LocalRotation, m_LocalScale = old.m_LocalScale };
            rt.m_Children.AddRange(old.m_Children);
            foreach (Transform ch in rt.m_Children) ch.m_Parent = rt;
            if (old.m_Parent != null) old.m_Parent.m_Children[old.m_Parent.m_Children.IndexOf(old)] = rt;
            go.m_Components[go.m_Components.IndexOf(old)] = rt;
            go.m_Transform = rt;
            old.m_Destroyed = true;
        }

        static void Activate(MonoBehaviour b)
        {
            if (b.m_Destroyed) return;
            if (!b.m_Awoken) { b.m_Awoken = true; Messages.Message(b, "Awake"); }
            if (b.m_Enabled && !b.m_OnEnableCalled && !b.m_Destroyed && b.gameObject.activeInHierarchy)
            {
                b.m_OnEnableCalled = true;
                Messages.Message(b, "OnEnable");
            }
        }

        static void Deactivate(MonoBehaviour b)
        {
            if (!b.m_OnEnableCalled) return;
            b.m_OnEnableCalled = false;
            Messages.Message(b, "OnDisable");
        }

        // Awake and OnEnable for every active behaviour of the tree that has not had them.
        internal static void ActivateTree(GameObject root)
        {
            if (s_Suspended > 0 || root.m_Scene == 0 || !root.activeInHierarchy) return;
            foreach (Transform t in Hierarchy.Subtree(root.m_Transform))
            {
                GameObject go = t.gameObject;
                if (go.m_Destroyed || !go.activeInHierarchy) continue;
                foreach (Component c in go.m_Components.ToArray())
                    if (c is MonoBehaviour b) Activate(b);
            }
        }

        static void DeactivateTree(GameObject root)
        {
            foreach (Transform t in Hierarchy.Subtree(root.m_Transform))
                foreach (Component c in t.gameObject.m_Components.ToArray())
                    if (c is MonoBehaviour b) { Deactivate(b); Scheduler.StopAll(b); }
                    else if (c is Animator a) a.Rewind();
        }

        internal static void ActiveChanged(GameObject go, bool wasActive)
        {
            if (s_Suspended > 0 || go.m_Scene == 0) return;
            bool now = go.activeInHierarchy;
            if (now == wasActive) return;
            if (now) ActivateTree(go); else DeactivateTree(go);
        }

        internal static void ParentChanged(Transform t, bool wasActive)
        {
            ActiveChanged(t.gameObject, wasActive);
            if (s_Suspended > 0) return;
            // OnTransformParentChanged goes only to the components of the object that was moved,
            // while Unity also sends it to every descendant whose indirect parent changed.
            foreach (Component c in t.gameObject.m_Components.ToArray())
                if (c is MonoBehaviour b && Messages.Has(b, "OnTransformParentChanged")) Messages.Message(b, "OnTransformParentChanged");
        }

        internal static void EnabledChanged(Behaviour beh)
        {
            if (!(beh is MonoBehaviour b) || s_Suspended > 0 || b.gameObject == null || b.gameObject.m_Scene == 0) return;
            if (!b.gameObject.activeInHierarchy) return;
            if (b.m_Enabled) Activate(b); else Deactivate(b);
        }

        internal static void DestroyComponent(Component c)
        {
            if (c.m_Destroyed) return;
            if (c is MonoBehaviour b)
            {
                Deactivate(b);
                if (b.m_Awoken) Messages.Message(b, "OnDestroy");
                Scheduler.Forget(b);
                s_Behaviours.Remove(b);
            }
            c.m_Destroyed = true;
            c.m_GameObject?.m_Components.Remove(c);
        }

        // Parents first; a parent's children are read after its OnDestroy has run.
        static void SendOnDestroy(Transform t, HashSet<Transform> sent)
        {
            sent.Add(t);
            foreach (Component c in t.gameObject.m_Components.ToArray())
                if (c is MonoBehaviour b)
                {
                    if (b.m_Awoken && !b.m_Destroyed) Messages.Message(b, "OnDestroy");
                    Scheduler.Forget(b);
                    s_Behaviours.Remove(b);
                }
            foreach (Transform child in t.m_Children.ToArray()) SendOnDestroy(child, sent);
        }

        internal static void DestroyGameObject(GameObject go)
        {
            if (go.m_Destroyed) return;
            if (go.activeInHierarchy) DeactivateTree(go);
            var before = new List<Transform>(Hierarchy.Subtree(go.m_Transform));
            var sent = new HashSet<Transform>();
            SendOnDestroy(go.m_Transform, sent);
            var all = new HashSet<Transform>(Hierarchy.Subtree(go.m_Transform));
            // what an OnDestroy moved out of the tree before it was sent its own (a page handing back a shared header) lives on;
            // what was sent OnDestroy goes wherever it was moved (BattleUI's own OnDestroy detaches it)
            foreach (Transform t in before)
                if (!all.Contains(t) && !sent.Contains(t)) ActivateTree(t.gameObject);
            all.UnionWith(sent);
            foreach (Transform t in all)
                if (!all.Contains(t.m_Parent))
                {
                    if (t.m_Parent != null) t.m_Parent.m_Children.Remove(t); else Engine.RemoveRoot(t.gameObject);
                }
            foreach (Transform t in all)
            {
                t.gameObject.m_Destroyed = true;
                foreach (Component c in t.gameObject.m_Components) c.m_Destroyed = true;
            }
        }
    }
}
