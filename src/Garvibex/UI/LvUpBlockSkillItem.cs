/*
 * Shows a block type's skill icon with one of three learning-state markers, chosen when Init is
 * called.
 */
namespace Garvibex.UI
{
    using PelviRio;
    using UnityEngine;
    using UnityEngine.UI;

    public class LvUpBlockSkillItem : MonoBehaviour
    {
        public Image m_SkillImg;
        public Text m_SkillProficiencyCount;

        public GameObject m_SkillNotLearn;
        public GameObject m_SkillComplete;
        public GameObject m_SkillInProgress;

        private SkillLearnState m_State;

        public void Init(SkillLearnState state, int progress, BlockType type)
        {
            m_SkillImg.sprite = GameUtility.GetBlockTypeSpriteName(type);
            // Every marker is hidden first, so exactly one shows for the three handled states and
            // none shows for any other value.
            m_SkillNotLearn.SetActive(false);
            m_SkillComplete.SetActive(false);
            m_SkillInProgress.SetActive(false);

            if (state == SkillLearnState.NotLearn)
            {
                m_SkillNotLearn.SetActive(true);
            }
            else if (state == SkillLearnState.InProgress)
            {
                // The progress value is scaled by ten for display, so a progress of 7 reads "70%".
                m_SkillProficiencyCount.text = string.Format("{0}%", progress * 10);
                m_SkillInProgress.SetActive(true);
            }
            else if (state == SkillLearnState.Complete)
            {
                m_SkillComplete.SetActive(true);
            }
        }
    }
}
