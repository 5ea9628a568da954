// Stand-in for UnityEngine.Transform (Unity engine): hierarchy node with sibling order and real local and world transforms.
using System.Collections;
using System.Collections.Generic;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal Transform m_Parent;
        internal readonly List<Transform> m_Children = new List<Transform>();
        internal Vector3 m_LocalPosition;
        internal Quaternion m_LocalRotation = Quaternion.identity;
        internal Vector3 m_LocalScale = Vector3.one;

        internal Transform() { }

        public Transform parent { get => m_Parent; set => SetParent(value, true); }
        public Transform root { get { Transform t = this; while (t.m_Parent != null) t = t.m_Parent; return t; } }
        public int childCount => m_Children.Count;
        public Transform GetChild(int index) => m_Children[index];
        public IEnumerator GetEnumerator() => new List<Transform>(m_Children).GetEnumerator();

        public void SetParent(Transform p) => SetParent(p, true);
        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (m_Parent == p) return;
            if (p != null && p.IsChildOf(this)) return;
            Vector3 wp = position; Quaternion wr = rotation; Vector3 ws = lossyScale;
            GameObject go = gameObject;
            bool wasActive = go.activeInHierarchy;
            if (m_Parent != null) m_Parent.m_Children.Remove(this); else Engine.RemoveRoot(go);
            m_Parent = p;
            if (p != null) { p.m_Children.Add(this); if (go.m_Scene != p.gameObject.m_Scene) Engine.SetScene(this, p.gameObject.m_Scene); }
            else Engine.AddRoot(go);
            if (worldPositionStays)
            {
                position = wp; rotation = wr;
                Vector3 ps = p != null ? p.lossyScale : Vector3.one;
                m_LocalScale = new Vector3(Div(ws.x, ps.x), Div(ws.y, ps.y), Div(ws.z, ps.z));
            }
            Lifecycle.ParentChanged(this, wasActive);
        }
        static float Div(float a, float b) => b == 0f ? a : a / b;

        public int GetSiblingIndex() => m_Parent != null ? m_Parent.m_Children.IndexOf(this) : Engine.RootIndex(gameObject);
        public void SetSiblingIndex(int index)
        {
            // A root object keeps its place here, unlike Unity, which reorders a root object among
            // its scene's roots.
            if (m_Parent == null) return;
            var l = m_Parent.m_Children;
            l.Remove(this);
            l.Insert(Mathf.Clamp(index, 0, l.Count), this);
        }
        public void SetAsFirstSibling() => SetSiblingIndex(0);
        public void SetAsLastSibling() { if (m_Parent != null) SetSiblingIndex(m_Parent.m_Children.Count); }
        public bool IsChildOf(Transform p) { for (Transform t = this; t != null; t = t.m_Parent) if (t == p) return true; return false; }

        public Transform Find(string path)
        {
            Transform t = this;
            foreach (string part in path.Split('/'))
            {
                if (part.Length == 0) continue;
                Transform next = null;
                foreach (Transform c in t.m_Children) if (c.gameObject.name == part) { next = c; break; }
                if (next == null) return null;
                t = next;
            }
            return t;
        }

        public Vector3 localPosition { get => m_LocalPosition; set => m_LocalPosition = value; }
        public Quaternion localRotation { get => m_LocalRotation; set => m_LocalRotation = value; }
        public Vector3 localScale { get => m_LocalScale; set => m_LocalScale = value; }
        public Vector3 localEulerAngles { get => m_LocalRotation.eulerAngles; set => localRotation = Quaternion.Euler(value); }

        public Vector3 position
        {
            get => m_Parent != null ? m_Parent.TransformPoint(m_LocalPosition) : m_LocalPosition;
            set => localPosition = m_Parent != null ? m_Parent.InverseTransformPoint(value) : value;
        }
        public Quaternion rotation
        {
            get => m_Parent != null ? m_Parent.rotation * m_LocalRotation : m_LocalRotation;
            set => localRotation = m_Parent != null ? Quaternion.Inverse(m_Parent.rotation) * value : value;
        }
        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
        public Vector3 lossyScale => m_Parent != null ? Vector3.Scale(m_Parent.lossyScale, m_LocalScale) : m_LocalScale;
        public Vector3 forward => rotation * Vector3.forward;

        public Matrix4x4 localToWorldMatrix => Matrix4x4.TRS(position, rotation, lossyScale);
        public Matrix4x4 worldToLocalMatrix => Matrix4x4.InverseTRS(position, rotation, lossyScale);

        public Vector3 TransformPoint(Vector3 p)
        {
            Vector3 r = m_LocalRotation * Vector3.Scale(m_LocalScale, p) + m_LocalPosition;
            return m_Parent != null ? m_Parent.TransformPoint(r) : r;
        }
        public Vector3 TransformPoint(float x, float y, float z) => TransformPoint(new Vector3(x, y, z));
        public Vector3 InverseTransformPoint(Vector3 p)
        {
            if (m_Parent != null) p = m_Parent.InverseTransformPoint(p);
            Vector3 r = Quaternion.Inverse(m_LocalRotation) * (p - m_LocalPosition);
            return new Vector3(Div(r.x, m_LocalScale.x), Div(r.y, m_LocalScale.y), Div(r.z, m_LocalScale.z));
        }

        public void Translate(Vector3 t) => position += rotation * t;
        public void Rotate(Vector3 eulers) => localRotation = m_LocalRotation * Quaternion.Euler(eulers);
        public void Rotate(Vector3 axis, float angle) => localRotation = m_LocalRotation * Quaternion.AngleAxis(angle, axis);
        public void Rotate(float x, float y, float z) => Rotate(new Vector3(x, y, z));
        public void LookAt(Transform target) => LookAt(target.position, Vector3.up);
        public void LookAt(Vector3 worldPosition, Vector3 worldUp) { Vector3 d = worldPosition - position; if (d.sqrMagnitude > 0f) rotation = Quaternion.LookRotation(d, worldUp); }
    }
}
