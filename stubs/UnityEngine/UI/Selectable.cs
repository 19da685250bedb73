// Stand-in for the Unity engine: UnityEngine.UI.Selectable, the base of UI controls (interactable, target graphic, colours).
namespace UnityEngine.UI
{
    public class Selectable : MonoBehaviour
    {
        [SerializeField]
        private Graphic m_TargetGraphic;
        private bool m_Interactable = true;
        private ColorBlock m_Colors = ColorBlock.defaultColorBlock;

        public bool interactable
        {
            get
            {
                return m_Interactable;
            }
            set
            {
                m_Interactable = value;
            }
        }

        // The graphic the control tints; a graphic on the same object when none was set.
        public Graphic targetGraphic
        {
            get
            {
                if (m_TargetGraphic == null)
                {
                    m_TargetGraphic = GetComponent<Graphic>();
                }
                return m_TargetGraphic;
            }
            set
            {
                m_TargetGraphic = value;
            }
        }

        public Image image
        {
            get
            {
                return targetGraphic as Image;
            }
            set
            {
                m_TargetGraphic = value;
            }
        }

        public ColorBlock colors
        {
            get
            {
                return m_Colors;
            }
            set
            {
                m_Colors = value;
            }
        }

        // A control reacts to input only while it is active, enabled and interactable.
        public bool IsInteractable()
        {
            return m_Interactable && isActiveAndEnabled;
        }
    }
}
