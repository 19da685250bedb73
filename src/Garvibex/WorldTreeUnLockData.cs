/*
 * Reads one CSV row holding an id and the level needed to unlock that entry.
 */
namespace Garvibex
{
    public class WorldTreeUnLockData : CSVData
    {
        /// <summary>
        /// 解锁需要的关卡等级
        /// </summary>
        private int m_UnLockLevel;

        public WorldTreeUnLockData() { }

        public int UnLockLevel
        {
            get
            {
                return m_UnLockLevel;
            }
        }

        public override bool ParseCSV(string[] ItemData)
        {
            bool result = true;

            CSVUtility utility = new CSVUtility(ItemData);
            // Id comes first and the unlock level second; other columns are ignored.
            m_Id = utility.GetInt;
            m_UnLockLevel = utility.GetInt;

            return result;
        }
    }
}
