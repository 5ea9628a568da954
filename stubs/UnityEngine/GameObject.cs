// Stand-in for UnityEngine.GameObject (Unity engine): a node of the scene holding components, active state, tag and layer.
using System;
using System.Collections.Generic;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_Components = new List<Component>();
        internal Transform m_Transform;
        internal bool m_ActiveSelf = true;
        internal int m_Scene;          // handle of the scene this object belongs to (0: none, an asset)

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, null) { }
        public GameObject(string name, params Type[] components)
        {
            RawName = name;
            m_Scene = Engine.SceneForNewObjects;
            bool rect = false;
            if (components != null) foreach (Type t in components) rect |= t == typeof(RectTransform);
            m_Transform = rect ? new RectTransform() : new Transform();
            m_Transform.m_GameObject = this;
            m_Components.Add(m_Transform);
            Engine.AddRoot(this);
            if (components != null)
                foreach (Type t in components)
                    if (!typeof(Transform).IsAssignableFrom(t)) AddComponent(t);
        }

        internal GameObject(string name, bool rectTransform, int scene)
        {
            RawName = name;
            m_Scene = scene;
            m_Transform = rectTransform ? new RectTransform() : new Transform();
            m_Transform.m_GameObject = this;
            m_Components.Add(m_Transform);
        }

        public Transform transform => m_Transform;
        public GameObject gameObject => this;
        /// <summary>
        /// Any string is accepted here, while Unity throws when a tag is set that is not defined.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        public int layer { get; set; }
        public bool activeSelf => m_ActiveSelf;
        public bool activeInHierarchy => !m_Destroyed && m_ActiveSelf && (m_Transform.m_Parent == null || m_Transform.m_Parent.gameObject.activeInHierarchy);
        public bool GetActive() => m_ActiveSelf;

        public void SetActive(bool value)
        {
            if (m_ActiveSelf == value || m_Destroyed) return;
            bool was = activeInHierarchy;
            m_ActiveSelf = value;
            Lifecycle.ActiveChanged(this, was);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type) => Lifecycle.AddComponent(this, type);

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
        public Component GetComponent(Type type)
        {
            foreach (Component c in m_Components) if (!c.m_Destroyed && type.IsInstanceOfType(c)) return c;
            return null;
        }
        public T[] GetComponents<T>() => Hierarchy.Collect<T>(this, false, true, false).ToArray();
        // as Unity's: the object it is called on is searched whether active or not, then its active children
        public T GetComponentInChildren<T>()
        {
            T own = GetComponent<T>();
            if (own != null) return own;
            var l = Hierarchy.Collect<T>(this, true, false, true);
            return l.Count > 0 ? l[0] : default;
        }
        public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);
        public T[] GetComponentsInChildren<T>(bool includeInactive) => Hierarchy.Collect<T>(this, true, includeInactive, false).ToArray();
        public T GetComponentInParent<T>() => (T)(object)Hierarchy.InParent(this, typeof(T));


        public static GameObject Find(string name) => Hierarchy.FindGameObject(name);
        public static GameObject CreatePrimitive(PrimitiveType type)
        {
            var go = new GameObject(type.ToString());
            go.AddComponent<MeshFilter>();
            go.AddComponent<MeshRenderer>();
            // Plane and Quad get a BoxCollider here, where Unity gives them a MeshCollider; no
            // mesh or material is assigned to any primitive either.
            if (type == PrimitiveType.Plane || type == PrimitiveType.Quad || type == PrimitiveType.Cube) go.AddComponent<BoxCollider>();
            return go;
        }
    }
}
