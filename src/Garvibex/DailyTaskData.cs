/*
 * Holds one daily task row: a task type, a description string id, a required count and a single
 * reward item.
 */
namespace Garvibex
{
    public class DailyTaskData : CSVData    {
		
		public DailyTaskData () {		}

        private DailyTaskType m_TaskType;
        public DailyTaskType TaskType
        {
            get
            {
                return m_TaskType;
            }		
		}

        /// <summary>
        /// Stored as a string id, which TaskDes resolves through GameUtility.GetString on every
        /// read.
        /// </summary>
        private int m_TaskDes;
        public string TaskDes
        {
            get
            {
                return GameUtility.GetString(m_TaskDes);
            }
        }

		private int m_NeedCount;
        public int NeedCount {
			get {
                return m_NeedCount;
			}		
		}

        private UserItemData m_Reward;
        public UserItemData Reward
        {
            get
            {
                return m_Reward;
            }
        }
		
		/// <summary>
		/// Reads the Id, type, description id, needed count and reward in that fixed order. The int
		/// cast to DailyTaskType accepts any value, not only defined members. It always returns
		/// true.
		/// </summary>
		public override bool ParseCSV (string[] ItemData)    {
			
			bool ret = true;
		
			CSVUtility csvUtil = new CSVUtility (ItemData);
			m_Id = csvUtil.GetInt;
            m_TaskType = (DailyTaskType)csvUtil.GetInt;
            m_TaskDes = csvUtil.GetInt;
            m_NeedCount = csvUtil.GetInt;
            m_Reward = csvUtil.GetT<UserItemData>();
			return ret;
		}
		
    }
}
