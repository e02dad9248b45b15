// Stand-in for the Unity engine's event-system drag handlers and PointerEventData (the host calls the handlers; nothing from the engine's maker copied).
namespace UnityEngine.EventSystems
{
    public interface IBeginDragHandler
    {
        void OnBeginDrag(PointerEventData eventData);
    }

    public interface IDragHandler
    {
        void OnDrag(PointerEventData eventData);
    }

    public interface IEndDragHandler
    {
        void OnEndDrag(PointerEventData eventData);
    }

    // What the host tells a handler about the pointer: where it is (screen pixels) and how far it
    // moved since the last call.
    public class PointerEventData
    {
        public Vector2 position { get; set; }

        public Vector2 delta { get; set; }

        public PointerEventData()
        {
        }
    }
}
