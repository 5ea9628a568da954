// Stand-in for UnityEngine.UI.BaseMeshEffect (Unity UI): a component that changes the mesh of the graphic on its object when that mesh is built.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class BaseMeshEffect : UIBehaviour
    {
        private Graphic m_Graphic;

        protected Graphic graphic
        {
            get
            {
                if (m_Graphic == null)
                    m_Graphic = GetComponent<Graphic>();
                return m_Graphic;
            }
        }

        // Switching the effect on or off changes the mesh.
        protected override void OnEnable()
        {
            if (graphic != null)
                graphic.SetVerticesDirty();
        }

        protected override void OnDisable()
        {
            if (graphic != null)
                graphic.SetVerticesDirty();
        }

        public abstract void ModifyMesh(VertexHelper vh);
    }
}
