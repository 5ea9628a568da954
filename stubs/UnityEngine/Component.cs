// Stand-in for UnityEngine.Component, Behaviour (Unity engine): parts attached to a GameObject.
using System;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject m_GameObject;
        internal System.Collections.Generic.HashSet<string> m_Empty;   // reference fields its prefab leaves empty (no placeholder)

        public GameObject gameObject => m_GameObject;
        public Transform transform => m_GameObject?.m_Transform;
        public override string name { get => m_GameObject != null ? m_GameObject.name : base.name; set { if (m_GameObject != null) m_GameObject.name = value; else base.name = value; } }

        public T GetComponent<T>() => m_GameObject.GetComponent<T>();
        public Component GetComponent(Type type) => m_GameObject.GetComponent(type);
        public T[] GetComponents<T>() => m_GameObject.GetComponents<T>();
        public T GetComponentInChildren<T>() => m_GameObject.GetComponentInChildren<T>();
        public T[] GetComponentsInChildren<T>() => m_GameObject.GetComponentsInChildren<T>(false);
        public T[] GetComponentsInChildren<T>(bool includeInactive) => m_GameObject.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInParent<T>() => m_GameObject.GetComponentInParent<T>();
        // the components on this object and its parents, nearest first, skipping inactive objects
        public T[] GetComponentsInParent<T>()
        {
            // Unity also has an includeInactive overload of this method; this stub offers only the
            // form that skips inactive objects.
            var list = new System.Collections.Generic.List<T>();
            for (Transform t = transform; t != null; t = t.parent)
                if (t.gameObject.activeInHierarchy) list.AddRange(Hierarchy.Collect<T>(t.gameObject, false, true, false));
            return list.ToArray();
        }
    }

    public class Behaviour : Component
    {
        internal bool m_Enabled = true;

        public bool enabled
        {
            get => m_Enabled;
            set
            {
                if (m_Enabled == value) return;
                m_Enabled = value;
                Lifecycle.EnabledChanged(this);
            }
        }
        public bool isActiveAndEnabled => m_Enabled && m_GameObject != null && m_GameObject.activeInHierarchy && !m_Destroyed;
    }
}
