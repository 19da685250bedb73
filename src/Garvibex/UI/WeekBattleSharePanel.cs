/*
 * Fills the week-battle share panel with the UDID and with the score as three separate digits.
 */
namespace Garvibex.UI
{
    using System.Collections.Generic;
    using UnityEngine;
    using UnityEngine.UI;

    public class WeekBattleSharePanel : MonoBehaviour
    {
        public Text m_UDID;
        public List<Text> m_ScoreObj;
        public Canvas m_Canvas;
        public LocalizeImage m_LocalImage;

        public void InitPanel(int score)
        {
            this.m_UDID.text = UserDataManager.Instance.UserInfoData.UDID.ToString();
            // Scores above 999 are capped at 999; 457 becomes "4", "5" and "7", and 42 becomes
            // "0", "4" and "2".
            if (score > 999)
            {
                score = Mathf.Clamp(score, 0, 0x3e7);
            }
            this.m_ScoreObj[0].text = (score / 100).ToString();
            score %= 100;
            this.m_ScoreObj[1].text = (score / 10).ToString();
            score %= 10;
            this.m_ScoreObj[2].text = score.ToString();
            this.m_LocalImage.RefreshImage();
        }
    }
}
