// Stand-in for the Unity engine: UnityEngine.UI.InputField, a text box that keeps the text typed or set.
namespace UnityEngine.UI
{
    public class InputField : Selectable
    {
        private string m_Text = string.Empty;

        public string text
        {
            get
            {
                return m_Text;
            }
            set
            {
                m_Text = value ?? string.Empty;
            }
        }
    }
}
