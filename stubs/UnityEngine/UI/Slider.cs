// Stand-in for the Unity engine: UnityEngine.UI.Slider, a value kept between minValue and maxValue.
namespace UnityEngine.UI
{
    /// <summary>
    /// Keeps value clamped between minValue and maxValue, reclamping when a bound changes; unlike
    /// Unity's Slider, this stub raises no onValueChanged and never moves handleRect.
    /// </summary>
    public class Slider : Selectable
    {
        [SerializeField]
        private RectTransform m_HandleRect;
        private float m_MinValue;
        private float m_MaxValue = 1f;
        private float m_Value;

        public RectTransform handleRect
        {
            get
            {
                return m_HandleRect;
            }
            set
            {
                m_HandleRect = value;
            }
        }

        public float minValue
        {
            get
            {
                return m_MinValue;
            }
            set
            {
                m_MinValue = value;
                m_Value = Mathf.Clamp(m_Value, m_MinValue, m_MaxValue);
            }
        }

        public float maxValue
        {
            get
            {
                return m_MaxValue;
            }
            set
            {
                m_MaxValue = value;
                m_Value = Mathf.Clamp(m_Value, m_MinValue, m_MaxValue);
            }
        }

        public float value
        {
            get
            {
                return m_Value;
            }
            set
            {
                m_Value = Mathf.Clamp(value, m_MinValue, m_MaxValue);
            }
        }
    }
}
