/*
 * Types the words of a plot step into the dialogue box over time in Update, then either ends the
 * step at once or waits for a click. Init sets the picture, face, name, tip and skip button and
 * starts typing or shows the text at once; EndType shows the full words; FinishDialogue runs the
 * step's callback once. Skipping clears the pending callback and fires the skip tutorial event
 * instead.
 */
using PelviRio;
using Garvibex.PlotScene;
using UnityEngine;
using UnityEngine.UI;

namespace Garvibex.UI
{
    /// <summary>
    /// The dialogue box of a plot (tutorial) step: a character's picture, name and words, typed out letter by letter
    /// unless the step says otherwise. A click shows the rest of the words, then ends the step; a step that needs no
    /// click ends as soon as its words are shown.
    /// </summary>
    public class UIDialogueUnit : MonoBehaviour
    {
        public RectTransform Bg;

        public Animator m_Animator;

        public Image m_CharImage;

        public Image m_FaceImage;

        public Text m_CharName;

        public Text m_Dialogue;

        public GameObject m_ClickTip;

        public GameObject m_TipPanel;

        public Text m_TipTitle;

        public Text m_TipContent;

        public GameObject m_SkipButton;

        /// <summary>
        /// Letters shown per second of typing.
        /// </summary>
        public float m_TypeSpeed = 30.0f;

        Callback m_FinishCallBack;

        /// <summary>
        /// When set, the step ends as soon as the full words show and clicks do nothing more.
        /// </summary>
        bool m_NotNeedClick;

        bool m_InType;

        string m_FullText = string.Empty;

        float m_TypeTimer;

        void Update()
        {
            if (m_InType)
            {
                m_TypeTimer += Time.deltaTime;

                // Letters shown so far from elapsed time; for example, 0.5 seconds at 30 per
                // second shows the first 15 letters.
                int count = (int)(m_TypeTimer * m_TypeSpeed);
                if (count >= m_FullText.Length)
                {
                    EndType();
                }
                else
                {
                    m_Dialogue.text = m_FullText.Substring(0, count);
                }
            }
        }

        public void Init(TutorialPlotData data, Callback finishCallBack, bool showTip, bool notNeedClick, DialoguePlotType type, string title, string content, bool notNeedType, bool canSkip)
        {
            m_FinishCallBack = finishCallBack;
            m_NotNeedClick = notNeedClick;

            if (!string.IsNullOrEmpty(data.PlotImage))
            {
                m_CharImage.sprite = SpriteUtility.GetSprite(data.PlotImage);
            }
            m_CharImage.enabled = !string.IsNullOrEmpty(data.PlotImage);

            if (!string.IsNullOrEmpty(data.PlotFace))
            {
                m_FaceImage.sprite = SpriteUtility.GetSprite(data.PlotFace);
            }
            // An empty face or picture name hides the image but leaves its old sprite set.
            m_FaceImage.enabled = !string.IsNullOrEmpty(data.PlotFace);

            m_CharName.text = data.PlotName;
            // A null text becomes empty, so the first Update finds 0 >= 0 and ends typing at once.
            m_FullText = data.PlotString ?? string.Empty;

            m_TipPanel.SetActive(showTip);
            m_TipTitle.text = title;
            m_TipContent.text = content;

            m_SkipButton.SetActive(canSkip);
            m_ClickTip.SetActive(false);

            if (notNeedType)
            {
                EndType();
            }
            else
            {
                m_Dialogue.text = string.Empty;
                m_TypeTimer = 0.0f;
                m_InType = true;
            }
        }

        void EndType()
        {
            m_InType = false;
            m_Dialogue.text = m_FullText;

            // Either ends the step now or shows the click tip and waits for OnDialogueClick.
            if (m_NotNeedClick)
            {
                FinishDialogue();
            }
            else
            {
                m_ClickTip.SetActive(true);
            }
        }

        void FinishDialogue()
        {
            m_ClickTip.SetActive(false);

            // The callback is cleared before it runs, so the step ends only once even if clicked
            // again.
            Callback callback = m_FinishCallBack;
            m_FinishCallBack = null;
            if (callback != null)
            {
                callback();
            }
        }

        public void OnDialogueClick()
        {
            // The first click during typing only completes the words; the next click ends the
            // step.
            if (m_InType)
            {
                EndType();
            }
            else if (!m_NotNeedClick)
            {
                FinishDialogue();
            }
        }

        public void OnSkipButtonClick()
        {
            Singleton<AudioManager>.Instance.PlayButtonClick();
            m_SkipButton.SetActive(false);
            // Clears the callback first, so skipping never ends the current step through its
            // finish callback.
            ClearData();
            Singleton<EventSystem>.Instance.FireSkipTutorialEvent(this, null);
        }

        public void PlayAnimator(string name)
        {
            m_Animator.Play(name);
        }

        public void ClearData()
        {
            m_InType = false;
            m_FinishCallBack = null;
            m_ClickTip.SetActive(false);
        }
    }
}
