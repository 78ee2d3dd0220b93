// Stand-in for Unity UI (UnityEngine.UI): Selectable and Button. Press() is how the console host clicks.
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Selectable : MonoBehaviour
    {
        public bool interactable { get; set; } = true;

        protected virtual void OnEnable()
        {
        }

        protected virtual void Start()
        {
        }

        public virtual void OnPointerDown(PointerEventData eventData)
        {
        }

        public virtual void OnPointerUp(PointerEventData eventData)
        {
        }

        public virtual void OnPointerExit(PointerEventData eventData)
        {
        }
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent
        {
        }

        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();

        // A tap as the event system delivers it: pointer down, pointer up, then the click, which
        // reaches onClick only when the button is interactable. An inactive button gets nothing.
        // Returns whether onClick was invoked.
        public bool Press()
        {
            if (!isActiveAndEnabled)
            {
                return false;
            }
            PointerEventData eventData = new PointerEventData();
            OnPointerDown(eventData);
            OnPointerUp(eventData);
            if (!interactable)
            {
                return false;
            }
            onClick.Invoke();
            return true;
        }
    }
}
