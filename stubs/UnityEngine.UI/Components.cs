// Stand-in for UnityEngine.UI.CanvasScaler, GraphicRaycaster and RectMask2D (Unity UI): components that hold their settings; nothing is scaled, cast or clipped.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class CanvasScaler : UIBehaviour
    {
        public float referencePixelsPerUnit { get; } = 100f;
        public Vector2 referenceResolution { get; } = new Vector2(800f, 600f);
    }

    public class GraphicRaycaster : UIBehaviour
    {
    }

    public class RectMask2D : UIBehaviour
    {
    }
}
