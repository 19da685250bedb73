/*
 * Per-panel animation settings. The row id is the UIPanelType, and open and close animation names
 * are derived from it. Durations for the normal and NoAlpha variants are read from the table.
 */
using Garvibex.UI;

namespace Garvibex
{
    public class UIAnimationData : CSVData
    {
        /// <summary>
        /// Both names come from GameUtility.GetPanelAnimName, so changing that mapping changes
        /// every row without touching the table.
        /// </summary>
        private string m_OpenAnimName;
        private string m_CloseAnimName;
        private float m_OpenTime;
        private float m_CloseTime;
        private string m_OpenNoAlphaAnimName;
        private string m_CloseNoAlphaAnimName;
        private float m_OpenNoAlphaTime;
        private float m_CloseNoAlphaTime;

        public UIAnimationData() : base() { }

        public string OpenAnimName
        {
            get
            {
                return m_OpenAnimName;
            }
        }

        public string CloseAnimName
        {
            get
            {
                return m_CloseAnimName;
            }
        }

        public float OpenTime
        {
            get
            {
                return m_OpenTime;
            }
        }

        public float CloseTime
        {
            get
            {
                return m_CloseTime;
            }
        }

        public string OpenNoAlphaAnimName
        {
            get
            {
                return m_OpenNoAlphaAnimName;
            }
        }

        public string CloseNoAlphaAnimName
        {
            get
            {
                return m_CloseNoAlphaAnimName;
            }
        }

        public float OpenNoAlphaTime
        {
            get
            {
                return m_OpenNoAlphaTime;
            }
        }

        public float CloseNoAlphaTime
        {
            get
            {
                return m_CloseNoAlphaTime;
            }
        }

        public override bool ParseCSV(string[] ItemData)
        {
            bool isSuccess = true;
            CSVUtility csvutility = new CSVUtility(ItemData);
            this.m_Id = csvutility.GetInt;
            // The names are computed from the id alone and consume no columns. After the id, the
            // row holds just four floats: open time, close time, NoAlpha open time and NoAlpha
            // close time.
            this.m_OpenAnimName = GameUtility.GetPanelAnimName((UIPanelType)this.m_Id, true);
            this.m_CloseAnimName = GameUtility.GetPanelAnimName((UIPanelType)this.m_Id, false);
            this.m_OpenTime = csvutility.GetFloat;
            this.m_CloseTime = csvutility.GetFloat;
            // The NoAlpha names are the base names with "NoAlpha" appended. For example, a base
            // open name of "XOpen" becomes "XOpenNoAlpha".
            this.m_OpenNoAlphaAnimName = m_OpenAnimName + "NoAlpha";
            this.m_CloseNoAlphaAnimName = m_CloseAnimName + "NoAlpha";
            this.m_OpenNoAlphaTime = csvutility.GetFloat;
            this.m_CloseNoAlphaTime = csvutility.GetFloat;
            return isSuccess;
        }
    }
}
