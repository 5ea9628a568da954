// Stand-in support for UnityEngine.GameObject and Transform (Unity engine): walks the object tree for GetComponent(s)InChildren/InParent and Find.
using System;
using System.Collections.Generic;

namespace UnityEngine.StandIn
{
    internal static class Hierarchy
    {
        // the transform and its descendants, depth first, parents before children
        internal static IEnumerable<Transform> Subtree(Transform root)
        {
            var stack = new Stack<Transform>();
            stack.Push(root);
            while (stack.Count > 0)
            {
                Transform t = stack.Pop();
                yield return t;
                for (int i = t.m_Children.Count - 1; i >= 0; i--) stack.Push(t.m_Children[i]);
            }
        }

        internal static List<T> Collect<T>(GameObject go, bool children, bool includeInactive, bool firstOnly)
        {
            var list = new List<T>();
            foreach (Component c in Collect(go, typeof(T), children, includeInactive, firstOnly)) list.Add((T)(object)c);
            return list;
        }

        internal static List<Component> Collect(GameObject go, Type type, bool children, bool includeInactive, bool firstOnly)
        {
            var list = new List<Component>();
            Visit(go, type, children, includeInactive, firstOnly, list);
            return list;
        }

        static bool Visit(GameObject go, Type type, bool children, bool includeInactive, bool firstOnly, List<Component> list)
        {
            if (children && !includeInactive && !go.activeInHierarchy && go.m_Scene != 0) return false;
            foreach (Component c in go.m_Components)
                if (!c.m_Destroyed && type.IsInstanceOfType(c)) { list.Add(c); if (firstOnly) return true; }
            if (!children) return false;
            foreach (Transform ch in go.m_Transform.m_Children.ToArray())
                if (Visit(ch.gameObject, type, true, includeInactive, firstOnly, list)) return true;
            return false;
        }

        /// <summary>
        /// Walks up the parents without checking whether they are active, whereas Unity's
        /// GetComponentInParent without includeInactive skips inactive GameObjects.
        /// </summary>
        internal static Component InParent(GameObject go, Type type)
        {
            for (Transform t = go.m_Transform; t != null; t = t.m_Parent)
            {
                Component c = t.gameObject.GetComponent(type);
                if (c != null) return c;
            }
            return null;
        }

        internal static GameObject FindGameObject(string name)
        {
            if (name.Contains("/"))
            {
                string path = name.TrimStart('/');
                int slash = path.IndexOf('/');
                string rootName = slash < 0 ? path : path.Substring(0, slash);
                foreach (GameObject root in Engine.Roots())
                {
                    if (root.name != rootName) continue;
                    Transform t = slash < 0 ? root.transform : root.transform.Find(path.Substring(slash + 1));
                    if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
                }
                if (name.StartsWith("/")) return null;
            }
            foreach (GameObject go in Engine.AllGameObjects())
                if (go.name == name && go.activeInHierarchy) return go;
            return null;
        }
    }
}
