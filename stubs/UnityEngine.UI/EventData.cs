// Stand-in for UnityEngine.EventSystems.BaseEventData, PointerEventData and RaycastResult (Unity UI): plain event values.
namespace UnityEngine.EventSystems
{
    public class BaseEventData
    {
    }

    public class PointerEventData : BaseEventData
    {
        public int pointerId { get; }
        public Vector2 position { get; set; }
        public Vector2 pressPosition { get; set; }
        public Vector2 scrollDelta { get; }

        // What the pointer is over; EventSystem.RaycastAll answers with it.
        internal GameObject m_Target;
    }

    public struct RaycastResult
    {
        public GameObject gameObject { get; set; }
    }
}
