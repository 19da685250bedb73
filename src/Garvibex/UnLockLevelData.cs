/*
 * Unlock rule for a level scene: which LevelScene it opens, the UnLockType, and coin, star and
 * level land index amounts. ParseCSV reads these in that column order after the record id. The two
 * enum columns are cast without a check, so numbers outside the enums still load.
 */
namespace Garvibex
{
    /// <summary>
    /// 表数据
    /// </summary>
    public class UnLockLevelData : CSVData
    {
        private LevelScene m_UnLockLevelScene;
        private UnLockType m_UnLockType;
        /// <summary>
        /// Plain integers as stored in the table. Parsing makes no checks on sign or range.
        /// </summary>
        private int m_NeedCoin;
        private int m_NeedStar;
        private int m_NeedLevelLandIndex;

        public UnLockLevelData() : base() { }

        public LevelScene UnLockLevelScene
        {
            get
            {
                return m_UnLockLevelScene;
            }
        }

        public UnLockType UnLockType
        {
            get
            {
                return m_UnLockType;
            }
        }

        public int NeedCoin
        {
            get
            {
                return m_NeedCoin;
            }
        }

        public int NeedStar
        {
            get
            {
                return m_NeedStar;
            }
        }

        public int NeedLevelLandIndex
        {
            get
            {
                return m_NeedLevelLandIndex;
            }
        }

        public override bool ParseCSV(string[] ItemData)
        {
            bool isSuccess = true;
            CSVUtility csvutility = new CSVUtility(ItemData);
            this.m_Id = csvutility.GetInt;
            this.m_UnLockLevelScene = (LevelScene)csvutility.GetInt;
            this.m_UnLockType = (UnLockType)csvutility.GetInt;
            this.m_NeedCoin = csvutility.GetInt;
            this.m_NeedStar = csvutility.GetInt;
            this.m_NeedLevelLandIndex = csvutility.GetInt;
            return isSuccess;
        }
    }
}
