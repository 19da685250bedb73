/*
 * Animates a localized loading label by appending zero to three dots, advancing one step every
 * m_Offset seconds.
 */
namespace Garvibex.UI
{
    using UnityEngine;
    using UnityEngine.UI;

    public class LoadingText : MonoBehaviour
    {
        public Text m_Text;
        private float m_Timer;
        public float m_Offset = 0.3f;
        private int m_TextStep;

        /// <summary>
        /// The step advances before drawing, so the first change after Start shows one dot. The
        /// cycle 1, 2, 3, 0 takes four steps, which is 1.2 s at the default 0.3 s offset.
        /// </summary>
        private void ChangeText()
        {
            string str = GameUtility.GetString(StringType.Common_Loading);
            this.m_TextStep++;
            if (this.m_TextStep > 3)
            {
                this.m_TextStep = 0;
            }
            if (this.m_TextStep == 0)
            {
                this.m_Text.text = str;
            }
            else if (this.m_TextStep == 1)
            {
                this.m_Text.text = str + ".";
            }
            else if (this.m_TextStep == 2)
            {
                this.m_Text.text = str + "..";
            }
            else if (this.m_TextStep == 3)
            {
                this.m_Text.text = str + "...";
            }
        }

        private void Start()
        {
            this.m_Text.text = GameUtility.GetString(StringType.Common_Loading);
        }

        private void Update()
        {
            this.m_Timer += Time.deltaTime;
            if (this.m_Timer > this.m_Offset)
            {
                // Resetting the timer to zero instead of subtracting drops any overshoot, so on
                // uneven frames the steps run slightly slower than m_Offset.
                this.m_Timer = 0f;
                this.ChangeText();
            }
        }
    }
}
