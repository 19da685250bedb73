/*
 * Holds one daily task's display state: the task definition, its progress capped at the target,
 * and whether it is in progress, claimable or already claimed. CompareTo orders rows by that state
 * and then by task id. OnClick hands the whole wrapper back to the panel's callback.
 */
namespace Garvibex.UI
{
    using PelviRio;
    using PelviRio.UI;
    using System;

    public class DailyTaskItemData : IComparable, IDragItemData
    {
        private DailyTaskData m_Data;
        private int m_HadCount;
        private UIRewardType m_RewardType = UIRewardType.InProgress;
        private PelviRio.Callback<DailyTaskItemData> m_Callback;

        public DailyTaskItemData(DailyTaskData data, int hadCount, bool hadComplete, PelviRio.Callback<DailyTaskItemData> callback)
        {
            this.m_Data = data;
            // The cap is for display only; the state below is chosen from the raw count, e.g.
            // target 5 and 7 done gives HadCount 5 and CanReward.
            this.m_HadCount = hadCount > this.m_Data.NeedCount ? this.m_Data.NeedCount : hadCount;
            // A claimed reward wins over any count; otherwise reaching the target makes it
            // claimable, and the field default leaves it InProgress.
            if (hadComplete)
            {
                this.m_RewardType = UIRewardType.Complete;
            }
            else if (hadCount >= this.m_Data.NeedCount)
            {
                this.m_RewardType = UIRewardType.CanReward;
            }
            this.m_Callback = callback;
        }

        public DailyTaskData Data
        {
            get
            {
                return this.m_Data;
            }
        }

        public int HadCount
        {
            get
            {
                return this.m_HadCount;
            }
        }

        public UIRewardType RewardType
        {
            get
            {
                return this.m_RewardType;
            }
        }

        public void OnClick()
        {
            if (this.m_Callback != null)
            {
                this.m_Callback.Invoke(this);
            }
        }

        public int CompareTo(object obj)
        {
            int num = 0;
            DailyTaskItemData data = obj as DailyTaskItemData;
            // 0xf4240 is 1,000,000, so state outweighs id while ids stay below that; e.g. state
            // ordinals 1 and 2 with ids 5 and 3 give 1000005 - 2000003, which is negative, so this
            // row sorts first.
            num = ((((int)this.m_RewardType) * 0xf4240) + this.m_Data.Id) - ((((int)data.m_RewardType) * 0xf4240) + data.Data.Id);
            return num;
        }
    }
}
