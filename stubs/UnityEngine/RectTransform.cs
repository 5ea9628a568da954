// Stand-in for UnityEngine.RectTransform, RectTransformUtility (Unity engine): 2D layout transform with anchors, pivot and size.
namespace UnityEngine
{
    public sealed class RectTransform : Transform
    {
        Vector2 m_AnchorMin = new Vector2(0.5f, 0.5f), m_AnchorMax = new Vector2(0.5f, 0.5f), m_Pivot = new Vector2(0.5f, 0.5f), m_SizeDelta = new Vector2(100f, 100f);

        internal RectTransform() { }

        Rect ParentRect => m_Parent is RectTransform p ? p.rect : new Rect(0f, 0f, 0f, 0f);
        // the point in the parent's space that anchoredPosition is measured from
        Vector2 AnchorReference
        {
            get
            {
                Rect pr = ParentRect;
                return new Vector2(pr.x + pr.width * Mathf.LerpUnclamped(m_AnchorMin.x, m_AnchorMax.x, m_Pivot.x),
                                   pr.y + pr.height * Mathf.LerpUnclamped(m_AnchorMin.y, m_AnchorMax.y, m_Pivot.y));
            }
        }

        public Vector2 anchoredPosition
        {
            get { Vector2 r = AnchorReference; return new Vector2(m_LocalPosition.x - r.x, m_LocalPosition.y - r.y); }
            set { Vector2 r = AnchorReference; localPosition = new Vector3(value.x + r.x, value.y + r.y, m_LocalPosition.z); }
        }
        public Vector3 anchoredPosition3D
        {
            get { Vector2 a = anchoredPosition; return new Vector3(a.x, a.y, m_LocalPosition.z); }
            set { anchoredPosition = new Vector2(value.x, value.y); m_LocalPosition.z = value.z; }
        }
        public Vector2 anchorMin { get => m_AnchorMin; set { Vector2 a = anchoredPosition; m_AnchorMin = value; anchoredPosition = a; } }
        public Vector2 anchorMax { get => m_AnchorMax; set { Vector2 a = anchoredPosition; m_AnchorMax = value; anchoredPosition = a; } }
        public Vector2 pivot { get => m_Pivot; set { Vector2 a = anchoredPosition; m_Pivot = value; anchoredPosition = a; } }
        public Vector2 sizeDelta { get => m_SizeDelta; set => m_SizeDelta = value; }

        public Rect rect
        {
            get
            {
                Rect pr = ParentRect;
                float w = m_SizeDelta.x + pr.width * (m_AnchorMax.x - m_AnchorMin.x);
                float h = m_SizeDelta.y + pr.height * (m_AnchorMax.y - m_AnchorMin.y);
                return new Rect(-m_Pivot.x * w, -m_Pivot.y * h, w, h);
            }
        }

        public Vector2 offsetMin
        {
            get => anchoredPosition - Vector2.Scale(m_SizeDelta, m_Pivot);
            set
            {
                Vector2 d = value - offsetMin;
                Vector2 a = anchoredPosition;
                m_SizeDelta -= d;
                anchoredPosition = a + Vector2.Scale(d, Vector2.one - m_Pivot);
            }
        }
        public Vector2 offsetMax
        {
            get => anchoredPosition + Vector2.Scale(m_SizeDelta, Vector2.one - m_Pivot);
            set
            {
                Vector2 d = value - offsetMax;
                Vector2 a = anchoredPosition;
                m_SizeDelta += d;
                anchoredPosition = a + Vector2.Scale(d, m_Pivot);
            }
        }

    }

    public static class RectTransformUtility
    {
        // Screen space: a camera-less overlay canvas maps screen points to world points one to one.
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            // cam is ignored and the result is always true; Unity projects through cam when one is
            // given and returns false when the point cannot reach the rectangle's plane.
            Vector3 p = rect.InverseTransformPoint(new Vector3(screenPoint.x, screenPoint.y, 0f));
            localPoint = new Vector2(p.x, p.y);
            return true;
        }
        public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint) => cam != null ? (Vector2)cam.WorldToScreenPoint(worldPoint) : new Vector2(worldPoint.x, worldPoint.y);
    }
}
