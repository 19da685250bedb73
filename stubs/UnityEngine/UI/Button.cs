// Stand-in for the Unity engine: UnityEngine.UI.Button; a click invokes onClick when the button is interactable.
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Button : Selectable, IPointerClickHandler
    {
        public class ButtonClickedEvent : UnityEvent
        {
        }

        private ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

        public ButtonClickedEvent onClick
        {
            get
            {
                return m_OnClick;
            }
            set
            {
                m_OnClick = value;
            }
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (IsInteractable())
            {
                m_OnClick.Invoke();
            }
        }
    }
}
