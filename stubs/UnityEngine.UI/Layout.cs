// Stand-in for the UnityEngine.UI layout components (Unity UI): LayoutElement, HorizontalLayoutGroup, GridLayoutGroup and AspectRatioFitter hold their settings as values; no layout pass runs.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class LayoutElement : UIBehaviour
    {
        // -1 means the value is not set, as in Unity.
        public virtual float minWidth { get; set; } = -1f;
        public virtual float minHeight { get; set; } = -1f;
        public virtual float preferredWidth { get; set; } = -1f;
    }

    public abstract class LayoutGroup : UIBehaviour
    {
        private RectOffset m_Padding = new RectOffset();

        public RectOffset padding
        {
            get { return m_Padding; }
            set { m_Padding = value; }
        }

        public TextAnchor childAlignment { get; set; } = TextAnchor.UpperLeft;
    }

    public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup
    {
        public float spacing { get; set; }
    }

    public class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup
    {
    }

    public class GridLayoutGroup : LayoutGroup
    {
        public Vector2 cellSize { get; } = new Vector2(100f, 100f);
        public Vector2 spacing { get; set; } = Vector2.zero;
    }

    public class AspectRatioFitter : UIBehaviour
    {
        public float aspectRatio { get; set; } = 1f;
    }
}
