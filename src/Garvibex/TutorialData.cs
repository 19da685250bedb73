/*
 * Tutorial trigger row: what starts the tutorial, the level index it applies to, a tutorial type,
 * and a plot name built from the first two. SetTutorialData lets code fill a row by hand with just
 * an id and a plot name.
 */
using UnityEngine;

namespace Garvibex
{
    public class TutorialData : CSVData
    {
        private TutorialStartType m_StartType;
        private int m_LevelIndex;
        private string m_PlotName;
        private int m_TutorialType;

        public TutorialData() : base() { }

        public TutorialStartType StartType
        {
            get
            {
                return m_StartType;
            }
        }

        public int LevelIndex
        {
            get
            {
                return m_LevelIndex;
            }
        }

        public string PlotName
        {
            get
            {
                return m_PlotName;
            }
        }

        public int TutorialType
        {
            get
            {
                return m_TutorialType;
            }
        }

        public override bool ParseCSV(string[] ItemData)
        {
            bool isSuccess = true;
            CSVUtility csvutility = new CSVUtility(ItemData);
            m_Id = csvutility.GetInt;
            m_StartType = (TutorialStartType)csvutility.GetInt;
            m_LevelIndex = csvutility.GetInt;
            // Only four columns are read, and the plot name comes from no column.
            m_TutorialType = csvutility.GetInt;
            if (m_StartType == TutorialStartType.StartBattle)
            {
                // For level index 3 this gives "Battle3Plot". The PassLevel branch gives
                // "Level3Plot" and the ReceiveNewLevel branch gives "ReachLevel3Plot". Any other
                // start type leaves m_PlotName null.
                m_PlotName = string.Format("Battle{0}Plot", m_LevelIndex);
            }
            else if (m_StartType == TutorialStartType.PassLevel)
            {
                m_PlotName = string.Format("Level{0}Plot", m_LevelIndex);
            }
            else if (m_StartType == TutorialStartType.ReceiveNewLevel)
            {
                m_PlotName = string.Format("ReachLevel{0}Plot", m_LevelIndex);
            }
            return isSuccess;
        }

        public void SetTutorialData(int id, string plotname)
        {
            // Writes these two fields directly, bypassing ParseCSV, and leaves the other fields as
            // they are.
            m_Id = id;
            m_PlotName = plotname;
        }
    }
}
