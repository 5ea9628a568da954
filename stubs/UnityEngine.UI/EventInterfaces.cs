// Stand-in for UnityEngine.EventSystems handler interfaces (Unity UI): the pointer, drag and scroll handlers the game implements.
namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler { }

    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }

    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }

    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }

    public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }

    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }

    public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }

    public interface IScrollHandler : IEventSystemHandler { void OnScroll(PointerEventData eventData); }
}
