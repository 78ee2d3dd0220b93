// Stand-in for Unity UI's UnityEngine.EventSystems: the pointer event data passed to UI handlers.
namespace UnityEngine.EventSystems
{
    public class BaseEventData
    {
    }

    public class PointerEventData : BaseEventData
    {
        public Vector2 position { get; set; }
    }
}
