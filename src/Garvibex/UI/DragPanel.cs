/*
 * Receives UI drag events over its area and passes each drag's pointer delta to the owner set by
 * Init. Drags that arrive before Init is called are ignored.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace Garvibex.UI
{
    public class DragPanel : UIPanelBase , IDragHandler
    {
        private IDragPanel m_DragOwner;

        public void Init(IDragPanel owner)
        {
            m_DragOwner = owner;
        }

        public void OnDrag(PointerEventData eventData)
        {
            if (m_DragOwner != null)
            {
                m_DragOwner.OnDrag(eventData.delta);
            }
        }
    }
}
