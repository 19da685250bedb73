/*
 * Pops up a tooltip for one Wanted enemy. WantedPanel places it above the clicked item, sets its
 * arrow offset and calls InitInfo, which fills in the name and tip (or locked placeholders) and
 * shows it.
 */
using PelviRio;
using UnityEngine;
using UnityEngine.UI;
namespace Garvibex.UI
{
    public class WantedInfo : UIPanelBase
    {
        public Text m_EnemyName;
        public Text m_EnemyInfo;

        public RectTransform m_Rect;
        public RectTransform m_Arrow;

        WantedData m_Data;

        Vector3 m_HalfSize;

        bool m_InitSize;

        /// <summary>
        /// Null data leaves the popup unchanged and hidden.
        /// </summary>
        public void InitInfo(WantedData data)
        {
            m_Data = data;
            if (m_Data != null)
            {
                RefreshPanel();
                ShowPanel(UIPanelType.None, false, false);
            }
        }

        void RefreshPanel()
        {
            var cdata = CharacterDataManager.Instance.GetSafeData(m_Data.CharacterId);

            bool islock = m_Data.IsEnemyLock();

            if (islock)
            {
                m_EnemyName.text = GameUtility.GetString(StringType.Wanted_LockEnemyName);
                m_EnemyInfo.text = GameUtility.GetString(StringType.Wanted_LockEnemyText);
            }
            else
            {
                m_EnemyName.text = cdata.Name;
                m_EnemyInfo.text = m_Data.EnemyTip;
            }
        }

        public Vector3 GetPanelHalfSize()
        {
            if (!m_InitSize)
            {
                // Half the rect's width, and half its height plus 20. A 300 by 200 rect gives
                // (150, 120, 0).
                m_HalfSize = new Vector3(m_Rect.sizeDelta.x * 0.5f, m_Rect.sizeDelta.y * 0.5f + 20, 0);
            }
            return m_HalfSize;
        }
        public void SetArrow(float x)
        {
            m_Arrow.anchoredPosition = new Vector2(x, m_Arrow.anchoredPosition.y);
        }
        /// <summary>
        /// Closing an already hidden popup is a no-op, so callers may close it freely.
        /// </summary>
        public override void ClosePanel()
        {
            if (m_IsPanelShow)
            {
                base.ClosePanel();
            }
        }
    }
}
