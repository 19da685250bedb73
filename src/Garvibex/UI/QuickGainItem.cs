/*
 * One entry in the quick gain grid: InitItem stores the data and refreshes, Refresh draws either a
 * level entry with a lock state or an unlocked store or divination entry, and OnClick forwards to
 * the data's own OnClick.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using PelviRio.UI;
using PelviRio;

namespace Garvibex.UI
{
    public class QuickGainItem : PelviRio.UI.DragItem
    {
        public Text m_LevelDefaultText;
        
        public Button m_Button;
        public Image m_ButtonBg;
        public Text m_ButtonText;

        public Image m_LockImage;

        private QuickGainItemData m_Data;

        public override void InitItem(IDragItemData data)
        {
            // The cast throws if the grid passes data that is not a QuickGainItemData.
            QuickGainItemData newdata = (QuickGainItemData)data;

            if (m_Data == null || m_Data != null)
            {
                m_Data = newdata;
                Refresh();
            }
        }

        public override void Refresh()
        {
            if (m_Data != null)
            {
                bool hadOPen = false;
                QuickGainType type = m_Data.Type;
                switch (type)
                {
                    case QuickGainType.Level:
                        Level_QuickGainItemData leveldata = (Level_QuickGainItemData) m_Data;
                        // Only the first level id is shown; QuickGainPanel adds level entries only
                        // when that list is non-empty, so index 0 exists.
                        int displaylevel = GameUtility.GetLevelByLevelId(leveldata.Level[0]);
                        m_LevelDefaultText.text = string.Format(GameUtility.GetString(StringType.QuickGain_Level), displaylevel);
                        // The entry is open when the displayed level is at most the player's
                        // current level index: level 5 with index 7 is open, while level 8 is
                        // locked and its button hidden.
                        hadOPen = displaylevel <= Singleton<UserDataManager>.Instance.UserLevelData.CurrentLevelIndex;
                        m_LockImage.enabled = !hadOPen;
                        m_Button.gameObject.SetActive(hadOPen);
                        if (hadOPen)
                            m_ButtonText.text = hadOPen
                                ? GameUtility.GetString(StringType.QuickGain_Go)
                                : GameUtility.GetString(StringType.QuickGain_CannotPlay);
                        break;
                    case QuickGainType.CallStore:
                    case QuickGainType.Divination:
                        m_LevelDefaultText.text = type == QuickGainType.CallStore? GameUtility.GetString(StringType.Common_CallStore):
                            GameUtility.GetString(StringType.Common_Divination);
                        m_ButtonText.text = GameUtility.GetString(StringType.QuickGain_Go);
                        // These entries have no lock: the button is enabled and shown, and the
                        // lock image is hidden.
                        m_Button.enabled = true;
                        m_LockImage.enabled = false;
                        m_Button.gameObject.SetActive(true);
                        break;
                }
            }
        }


        public void OnClick()
        {
            if (m_Data != null)
                m_Data.OnClick();
        }
    }
}
