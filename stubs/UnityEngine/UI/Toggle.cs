// Stand-in for the Unity engine: UnityEngine.UI.Toggle, an on/off control; a click flips isOn when interactable.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Toggle : Selectable, IPointerClickHandler
    {
        private bool m_IsOn;

        public bool isOn
        {
            get
            {
                return m_IsOn;
            }
            set
            {
                m_IsOn = value;
            }
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (IsInteractable())
            {
                m_IsOn = !m_IsOn;
            }
        }
    }
}
