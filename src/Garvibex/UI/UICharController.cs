/*
 * Forwards pointer input on a character to a manager: clicks report the index given in Init, while
 * drags and drag ends pass only the pointer delta. Until Init is called, m_Manager is null and all
 * input is ignored.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace Garvibex.UI
{
    public class UICharController : MonoBehaviour, IPointerClickHandler, IDragHandler, IEndDragHandler
    {
        private IUISystemManager m_Manager;
        int m_Index;
        public void Init(IUISystemManager manager, int index)
        {
            m_Manager = manager;
            m_Index = index;
        }

        public bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera)
        {
            return false;
        }

        public void OnDrag(PointerEventData eventData)
        {
            if (m_Manager != null)
            {
                m_Manager.OnDrag(eventData.delta);
            }
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            if (m_Manager != null)
            {
                m_Manager.OnChildClick(m_Index);
            }
        }

        public void OnEndDrag(PointerEventData eventData)
        {
            if (m_Manager != null)
            {
                // Gets the delta of the last drag event, not the total distance dragged.
                m_Manager.OnDragEnd(eventData.delta);
            }
        }
    }
}
