using PelviRio;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Garvibex.UI
{
    /// <summary>
    /// A button that is held: the callback gets true when the pointer goes down on it and false when it is
    /// released (or when the button is hidden while still held).
    /// </summary>
    public class PressButton : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
    {
        private Callback<bool> m_CallBack;

        private bool m_IsPressed;

        /// <summary>
        /// Replaces any earlier callback. Null stops all reports.
        /// </summary>
        public void SetCallBack(Callback<bool> callback)
        {
            m_CallBack = callback;
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            m_IsPressed = true;
            SendPress(true);
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            // Release is reported once only, here or in OnDisable. An up without a matching down
            // sends nothing.
            if (m_IsPressed)
            {
                m_IsPressed = false;
                SendPress(false);
            }
        }

        void OnDisable()
        {
            if (m_IsPressed)
            {
                m_IsPressed = false;
                SendPress(false);
            }
        }

        void SendPress(bool isOn)
        {
            if (m_CallBack != null)
            {
                m_CallBack(isOn);
            }
        }
    }
}
