// Stand-in for the Unity engine: UnityEngine.UI.ScrollRect; dragging moves the content by the pointer's travel
// along the allowed axes. There is no inertia or elastic pull here: the content stays where the drag left it.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class ScrollRect : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        [SerializeField]
        private RectTransform m_Content;
        private bool m_Horizontal = true;
        private bool m_Vertical = true;
        private Vector2 m_PointerStartPosition;
        private Vector2 m_ContentStartPosition;
        private bool m_Dragging;

        public RectTransform content
        {
            get
            {
                return m_Content;
            }
            set
            {
                m_Content = value;
            }
        }

        public bool horizontal
        {
            get
            {
                return m_Horizontal;
            }
            set
            {
                m_Horizontal = value;
            }
        }

        public bool vertical
        {
            get
            {
                return m_Vertical;
            }
            set
            {
                m_Vertical = value;
            }
        }

        // Stops the content's own movement; without inertia here, the content never moves on its own.
        public void StopMovement()
        {
        }

        public virtual void OnBeginDrag(PointerEventData eventData)
        {
            if (!isActiveAndEnabled || m_Content == null)
            {
                return;
            }
            m_PointerStartPosition = eventData.position;
            m_ContentStartPosition = m_Content.anchoredPosition;
            m_Dragging = true;
        }

        public virtual void OnDrag(PointerEventData eventData)
        {
            if (!m_Dragging || !isActiveAndEnabled || m_Content == null)
            {
                return;
            }
            SetContentAnchoredPosition(m_ContentStartPosition + (eventData.position - m_PointerStartPosition));
        }

        public virtual void OnEndDrag(PointerEventData eventData)
        {
            m_Dragging = false;
        }

        // Moves the content, keeping its position on an axis the scroll view does not move along.
        protected virtual void SetContentAnchoredPosition(Vector2 position)
        {
            if (!m_Horizontal)
            {
                position.x = m_Content.anchoredPosition.x;
            }
            if (!m_Vertical)
            {
                position.y = m_Content.anchoredPosition.y;
            }
            if (position != m_Content.anchoredPosition)
            {
                m_Content.anchoredPosition = position;
            }
        }
    }
}
