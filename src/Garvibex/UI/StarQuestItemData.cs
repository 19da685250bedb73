/*
 * Holds the per-quest view state. UserStarQuestData pairs a quest definition with the star count
 * for its scene and derives the reward state from them. StarQuestItemData wraps it for the grid
 * and adds a click callback. Data must be assigned before RefreshType; otherwise the type stays
 * None.
 */
namespace Garvibex.UI
{
    public class UserStarQuestData
    {
        //奖励类型
        private UIRewardType m_Type;


        private StarQuestData m_Data;
        
		//场景星星数量
        private int m_SceneStarCount;

        /// <summary>
        /// Type starts as None and changes only when RefreshType or the setter runs.
        /// </summary>
        public UserStarQuestData(int StarCount)
        {
			//场景星星数量
            m_SceneStarCount = StarCount;
			//奖励类型
            m_Type = UIRewardType.None;
        }

		//奖励类型
        public UIRewardType Type
        {
            get
            {
                return m_Type;
            }

            set
            {
                m_Type = value;
            }
        }

		//星星任务数据
        public StarQuestData Data
        {
            get
            {
                return m_Data;
            }

            set
            {
                m_Data = value;
            }
        }

		//场景星星数量
        public int SceneStarCount
        {
            get
            {
                return m_SceneStarCount;
            }
        }

		//奖励类型
        public void RefreshType()
        {
            if (m_Data != null)
            {
				//如果用户数据这个奖励奖励过
                if (UserDataManager.Instance.UserCurrencyData.IsStarRewardHadGet(m_Data.Id))
                {
                    // Claimed status wins over star count, so a claimed quest stays Complete
                    // whatever its stars.
                    m_Type = UIRewardType.Complete;
                }
				//用户的星星数量大于星星
                else if(m_SceneStarCount >= m_Data.NeedCount)
                {
                    m_Type = UIRewardType.CanReward;
                }
                else
                {
                    m_Type = UIRewardType.InProgress;
                }

                // The count is capped after the state is chosen; for example, 7 stars with
                // NeedCount 5 gives CanReward and stores 5, and a second call keeps CanReward
                // because 5 >= 5.
                m_SceneStarCount = m_SceneStarCount > m_Data.NeedCount ? m_Data.NeedCount : m_SceneStarCount;
            }
        }
    }

    public class StarQuestItemData : PelviRio.UI.IDragItemData
    {
		//星星奖励的数据
        private UserStarQuestData m_Data;

		//回调
        private PelviRio.Callback<UserStarQuestData> m_Callback;

        public StarQuestItemData(UserStarQuestData data, PelviRio.Callback<UserStarQuestData> callback)
        {
            m_Data = data;
            m_Callback = callback;
        }

        //星星奖励数据
        public UserStarQuestData Data
        {
            get
            {
                return m_Data;
            }
        }

		//回调
        public void OnClick()
        {
            if(m_Callback != null)
            {
                // Passes the shared UserStarQuestData, so a handler that changes it affects what
                // this cell shows on its next Refresh.
                m_Callback(m_Data);
            }
        }
    }

}
