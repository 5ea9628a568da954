// Stand-in for UnityEngine.UI.Graphic and MaskableGraphic (Unity UI): colour, material, raycast target and a mesh built through OnPopulateMesh and the mesh effects; nothing is drawn.
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class Graphic : UIBehaviour
    {
        private Color m_Color = Color.white;
        private Material m_Material;
        private bool m_RaycastTarget = true;
        private bool m_VerticesDirty = true;
        private readonly VertexHelper m_Mesh = new VertexHelper();

        public virtual Color color
        {
            get { return m_Color; }
            set
            {
                if (m_Color == value)
                    return;
                m_Color = value;
                SetVerticesDirty();
            }
        }

        public virtual bool raycastTarget
        {
            get { return m_RaycastTarget; }
            set { m_RaycastTarget = value; }
        }

        public virtual Material material
        {
            get { return m_Material; }
            set { m_Material = value; }
        }

        public virtual Texture mainTexture
        {
            get { return null; }
        }

        public RectTransform rectTransform
        {
            get { return transform as RectTransform; }
        }

        public virtual void SetVerticesDirty()
        {
            if (m_VerticesDirty)
                return;
            m_VerticesDirty = true;
            s_Dirty.Add(this);
        }

        protected override void OnEnable()
        {
            m_VerticesDirty = true;
            s_Dirty.Add(this);
        }

        // Graphics whose mesh is to be rebuilt before the next frame is drawn.
        private static readonly List<Graphic> s_Dirty = new List<Graphic>();

        internal static void RebuildDirty()
        {
            Graphic[] dirty = s_Dirty.ToArray();
            s_Dirty.Clear();
            foreach (Graphic g in dirty)
            {
                if (g == null)
                    continue;
                try
                {
                    g.UpdateGeometry();
                }
                catch (System.Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }

        // Builds the mesh as the canvas does before it is drawn: the graphic's own vertices, then
        // every enabled mesh effect on the object in component order.
        private void UpdateGeometry()
        {
            if (!m_VerticesDirty || !IsActive())
                return;
            m_VerticesDirty = false;
            m_Mesh.Clear();
            OnPopulateMesh(m_Mesh);
            foreach (BaseMeshEffect effect in GetComponents<BaseMeshEffect>())
            {
                if (effect.isActiveAndEnabled)
                    effect.ModifyMesh(m_Mesh);
            }
        }

        // A quad over the rect in the graphic's colour.
        protected virtual void OnPopulateMesh(VertexHelper vh)
        {
            vh.Clear();
            RectTransform rt = rectTransform;
            Rect r = rt != null ? rt.rect : new Rect();
            Color32 c = color;
            UIVertex[] quad = new UIVertex[4];
            quad[0] = Vert(r.xMin, r.yMin, c, 0f, 0f);
            quad[1] = Vert(r.xMin, r.yMax, c, 0f, 1f);
            quad[2] = Vert(r.xMax, r.yMax, c, 1f, 1f);
            quad[3] = Vert(r.xMax, r.yMin, c, 1f, 0f);
            vh.AddUIVertexQuad(quad);
        }

        private static UIVertex Vert(float x, float y, Color32 c, float u, float v)
        {
            UIVertex vert = UIVertex.simpleVert;
            vert.position = new Vector3(x, y, 0f);
            vert.color = c;
            vert.uv0 = new Vector2(u, v);
            return vert;
        }
    }

    public abstract class MaskableGraphic : Graphic
    {
    }
}
