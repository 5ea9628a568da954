// Stand-in for UnityEngine.UI.ScrollRect (Unity UI): content, scroll directions, movement type and velocity held as values; the normalized position moves the content when it is larger than the view, else it is held as set; a drag moves the content with the finger.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class ScrollRect : UIBehaviour, IBeginDragHandler, IDragHandler
    {
        public enum MovementType
        {
            Unrestricted,
            Elastic
        }

        private RectTransform m_Content;

        private readonly bool m_Horizontal = true;
        private readonly bool m_Vertical = true;
        private MovementType m_MovementType = MovementType.Elastic;
        private Vector2 m_Velocity;
        private Vector2 m_Normalized;
        private Vector2 m_PointerStart;
        private Vector2 m_ContentStart;

        // A scene always gives the scroll view its content; where none was set, a blank child named
        // "Content" stands in for it.
        public RectTransform content
        {
            get
            {
                if (m_Content == null)
                {
                    GameObject go = new GameObject("Content", typeof(RectTransform));
                    go.transform.SetParent(transform, false);
                    m_Content = (RectTransform)go.transform;
                }
                return m_Content;
            }
            set { m_Content = value; }
        }

        public bool horizontal
        {
            get { return m_Horizontal; }
        }

        public bool vertical
        {
            get { return m_Vertical; }
        }

        public MovementType movementType
        {
            get { return m_MovementType; }
            set { m_MovementType = value; }
        }

        public Vector2 velocity
        {
            get { return m_Velocity; }
        }

        // The scroll view takes a drag on it or its rows, as Unity's does (so the drag's events reach its object's other
        // handlers, such as a snap): begin notes the finger's place in the view and the content's position, each move shifts
        // the content by the finger's travel along the directions it scrolls (no elastic pull nor inertia).
        public void OnBeginDrag(PointerEventData eventData)
        {
            m_PointerStart = rectTransform.InverseTransformPoint(eventData.position);
            m_ContentStart = content.anchoredPosition;
        }

        public void OnDrag(PointerEventData eventData)
        {
            Vector2 move = (Vector2)rectTransform.InverseTransformPoint(eventData.position) - m_PointerStart;
            content.anchoredPosition = m_ContentStart + new Vector2(horizontal ? move.x : 0f, vertical ? move.y : 0f);
        }

        public void StopMovement()
        {
            m_Velocity = Vector2.zero;
        }

        public Vector2 normalizedPosition
        {
            get { return new Vector2(horizontalNormalizedPosition, verticalNormalizedPosition); }
            set
            {
                SetNormalizedPosition(value.x, 0);
                SetNormalizedPosition(value.y, 1);
            }
        }

        public float horizontalNormalizedPosition
        {
            get { return GetNormalizedPosition(0); }
            set { SetNormalizedPosition(value, 0); }
        }

        public float verticalNormalizedPosition
        {
            get { return GetNormalizedPosition(1); }
            set { SetNormalizedPosition(value, 1); }
        }

        // 0 shows the content's left (bottom) end, 1 its right (top) end: the part of the content
        // that does not fit the view, measured from the content's low edge to the view's low edge.
        private float GetNormalizedPosition(int axis)
        {
            float viewMin, hidden, contentMin;
            if (!Measure(axis, out viewMin, out hidden, out contentMin))
                return m_Normalized[axis];
            return (viewMin - contentMin) / hidden;
        }

        private void SetNormalizedPosition(float value, int axis)
        {
            m_Normalized[axis] = value;
            float viewMin, hidden, contentMin;
            if (!Measure(axis, out viewMin, out hidden, out contentMin))
                return;
            float shift = (viewMin - value * hidden) - contentMin;
            if (shift == 0f)
                return;
            Vector3 pivot = rectTransform.InverseTransformPoint(m_Content.position);
            pivot[axis] += shift;
            m_Content.position = rectTransform.TransformPoint(pivot);
        }

        private RectTransform rectTransform
        {
            get { return transform as RectTransform; }
        }

        // The view's low edge, the length of content that does not fit and the content's low edge,
        // in the view's space; false when the content fits (or nothing has a size).
        private bool Measure(int axis, out float viewMin, out float hidden, out float contentMin)
        {
            viewMin = hidden = contentMin = 0f;
            RectTransform view = rectTransform;
            if (m_Content == null || view == null)
                return false;
            Rect c = m_Content.rect;
            Vector3 a = view.InverseTransformPoint(m_Content.TransformPoint(new Vector3(c.xMin, c.yMin, 0f)));
            Vector3 b = view.InverseTransformPoint(m_Content.TransformPoint(new Vector3(c.xMax, c.yMax, 0f)));
            contentMin = Mathf.Min(a[axis], b[axis]);
            float contentSize = Mathf.Abs(b[axis] - a[axis]);
            Rect v = view.rect;
            viewMin = axis == 0 ? v.xMin : v.yMin;
            hidden = contentSize - (axis == 0 ? v.width : v.height);
            return hidden > 0f;
        }
    }
}
