// Stand-in support for UnityEngine.Object.Instantiate (Unity engine): deep copy of an object tree with references inside it remapped.
using System;
using System.Collections.Generic;

namespace UnityEngine.StandIn
{
    internal static class Cloner
    {
        internal static Object Instantiate(Object original, Transform parent, bool worldPositionStays, (Vector3 pos, Quaternion rot)? at)
        {
            if (original is null || !original) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject srcGo = original as GameObject ?? (original as Component)?.gameObject;
            if (srcGo == null)
            {
                Object copy = original.CloneShallow();
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var map = new Dictionary<Object, Object>();
            GameObject root;
            Lifecycle.Suspend();
            try
            {
                root = CloneTree(srcGo, parent != null ? parent.gameObject.m_Scene : Engine.SceneForNewObjects, map);
                root.name = srcGo.name + "(Clone)";
                foreach (var pair in map)
                    if (pair.Key is Component from && !(from is Transform)) Serialized.CopyComponent(from, (Component)pair.Value, map);
                Engine.AddRoot(root);
                if (parent != null) root.transform.SetParent(parent, worldPositionStays);
                if (parent == null || worldPositionStays) { root.transform.position = srcGo.transform.position; root.transform.rotation = srcGo.transform.rotation; }
                if (at.HasValue) { root.transform.position = at.Value.pos; root.transform.rotation = at.Value.rot; }
                foreach (var pair in map)
                    if (pair.Value is Component c && !(c is Transform)) Serialized.FillPlaceholders(c);
            }
            finally { Lifecycle.Resume(); }
            Lifecycle.ActivateTree(root);
            return original is GameObject ? root : map.TryGetValue(original, out Object mapped) ? mapped : null;
        }

        static GameObject CloneTree(GameObject src, int scene, Dictionary<Object, Object> map)
        {
            Transform st = src.transform;
            var go = new GameObject(src.name, st is RectTransform, scene) { tag = src.tag, layer = src.layer };
            go.m_ActiveSelf = src.m_ActiveSelf;
            map[src] = go;
            Transform gt = go.transform;
            map[st] = gt;
            gt.m_LocalPosition = st.m_LocalPosition; gt.m_LocalRotation = st.m_LocalRotation; gt.m_LocalScale = st.m_LocalScale;
            if (st is RectTransform sr && gt is RectTransform gr)
            {
                gr.anchorMin = sr.anchorMin; gr.anchorMax = sr.anchorMax; gr.pivot = sr.pivot; gr.sizeDelta = sr.sizeDelta;
                gr.m_LocalPosition = st.m_LocalPosition;
            }
            foreach (Component c in src.m_Components)
            {
                if (c is Transform || c.m_Destroyed) continue;
                var nc = (Component)Serialized.New(c.GetType());
                nc.m_Empty = c.m_Empty;
                Lifecycle.Attach(go, nc);
                if (c is Behaviour b) ((Behaviour)nc).m_Enabled = b.m_Enabled;
                map[c] = nc;
            }
            foreach (Transform ch in st.m_Children)
            {
                if (ch.gameObject.m_Destroyed) continue;
                GameObject cc = CloneTree(ch.gameObject, scene, map);
                cc.transform.m_Parent = gt;
                gt.m_Children.Add(cc.transform);
            }
            return go;
        }
    }
}
