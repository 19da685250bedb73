/*
 * Holds one activity row from a CSV table and decides, against the clock from TimeManager, whether
 * that activity is visible, open or closed. ParseCSV fills the fields once in a fixed column
 * order. CheckOpenTime refreshes the cached IsOpen and IsClose flags. CompareTo then reads those
 * cached flags, together with the priority level and "new" markers, to order activities for
 * display. ActiveTypeCompare lets ActiveType values act as dictionary keys by comparing and
 * hashing their integer values.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Garvibex.UI;
using PelviRio;

namespace Garvibex
{
    public class ActiveData : CSVData, IComparable
    {
        private ActiveType m_Type;
        private DateTime m_StartTime;
        private DateTime m_EndTime;

        /// <summary>
        /// Compared with the current hour (0–23) in CheckOpenTime: this bound is inclusive and
        /// m_EndTimeInDay is exclusive, so 10 and 22 allow 10:00 through 21:59.
        /// </summary>
        private int m_OpenTimeInDay;  //每日的开始时间点
        private int m_EndTimeInDay;   //每日的结束时间点
        /// <summary>
        /// Holds System.DayOfWeek numbers, where Sunday is 0 and Saturday is 6; an empty list means
        /// every day.
        /// </summary>
        private List<int> m_OpenDayOfWeek;  //每周开启的日期


        private int m_ActiveName;
        private string m_ActiveImage;
        private int m_ActiveTipId;

        private int m_ActiveArg1;  


        private string m_ActiveArg2;

        private string m_ActiveIcon;
   

        /// <summary>
        /// Drives IsActiveCanShow: AlwaysShow is always visible, OnlyShowInOpen only while
        /// CheckOpenTime passes, and any other value is never visible.
        /// </summary>
        private ActShowType m_ActiveCanSee;

        /// <summary>
        /// Lower values sort earlier in CompareTo; ParseCSV turns 0 into 99.
        /// </summary>
        private int m_PriorLevel;

        /// <summary>
        /// Cached result of the last CheckOpenTime call; ActiveDataManager also forces it to true
        /// for some types. CompareTo reads it without rechecking the time.
        /// </summary>
        private bool m_IsOpen;
        private bool m_IsClose;

        public ActiveData()
        {
            
        }

        public ActiveType Type
        {
            get { return m_Type; }
        }

        public DateTime StartTime
        {
            get { return m_StartTime; }
        }

        public DateTime EndTime
        {
            get { return m_EndTime; }
        }

        public int OpenTimeInDay
        {
            get { return m_OpenTimeInDay; }
        }

        public int EndTimeInDay
        {
            get { return m_EndTimeInDay; }
        }

        public List<int> OpenDayOfWeek
        {
            get { return m_OpenDayOfWeek; }
        }

        public string ActiveName
        {
            get { return GameUtility.GetString(m_ActiveName); }
        }
        public string ActiveImage
        {
            get { return m_ActiveImage; }
        }
        public string ActiveTip
        {
            get { return GameUtility.GetString(m_ActiveTipId); }
        }
        public int ActiveArg1
        {
            get { return m_ActiveArg1; }
        }
        public string ActiveArg2
        {
            get { return m_ActiveArg2; }
        }
        public string ActiveIcon
        {
            get { return m_ActiveIcon; }
        }
        public ActShowType ActiveCanSee
        {
            get { return m_ActiveCanSee; }
        }
        public int PriorLevel
        {
            get { return m_PriorLevel; }
        }

        public bool IsOpen
        {
            get { return m_IsOpen; }
            set { m_IsOpen = value; }
        }

        public bool IsClose
        {
            get { return m_IsClose; }
            set { m_IsClose = value; }
        }

        /// <summary>
        /// Reads the columns in order: id, type, start and end date-hour, daily open and end hours,
        /// weekday list, name string id, image, tip string id, two arguments, icon, visibility and
        /// priority. The row must keep this order.
        /// </summary>
        public override bool ParseCSV(string[] ItemData)
        {
            bool ret = true;

            CSVUtility CSV = new CSVUtility(ItemData);
            m_Id = CSV.GetInt;

            m_Type = (ActiveType)CSV.GetInt;
            m_StartTime = CSV.GetDateTime("yyyy-MM-dd HH");
            m_EndTime = CSV.GetDateTime("yyyy-MM-dd HH");

            m_OpenTimeInDay = CSV.GetInt;
            m_EndTimeInDay = CSV.GetInt;

            m_OpenDayOfWeek = CSV.GetIntList;

            m_ActiveName = CSV.GetInt;
            m_ActiveImage = CSV.GetString;
            m_ActiveTipId = CSV.GetInt;
            m_ActiveArg1 = CSV.GetInt;
            m_ActiveArg2 = CSV.GetString;
            m_ActiveIcon = CSV.GetString;
            m_ActiveCanSee = (ActShowType)CSV.GetInt;
            m_PriorLevel = CSV.GetInt;
            // An unset priority of 0 becomes 99, so unprioritised rows sort after any row with an
            // explicit priority between 1 and 98.
            if(m_PriorLevel==0)
            {
                m_PriorLevel = 99;
            }

            // Both flags start false and stay so until CheckOpenTime or the manager sets them.
            m_IsOpen = false;
            m_IsClose = false;
            return ret;
        }

        /// <summary>
        /// 活动是否最近可以显示
        /// </summary>
        /// <returns></returns>
        public bool IsActiveCanShow()
        {
            bool result = false;
            if (m_ActiveCanSee == ActShowType.AlwaysShow)
            {
                result = true;
            }
            else if (m_ActiveCanSee == ActShowType.OnlyShowInOpen)
            {
                // For OnlyShowInOpen this call also refreshes m_IsOpen and m_IsClose as a side
                // effect.
                if (CheckOpenTime())
                {
                    result = true;
                }
            }

            return result;
        }

        public bool CheckOpenTime()
        {
            bool result = false;
            // Both flags are cleared first, so a call leaves at most one of them true and neither
            // when the time window has not started yet.
            m_IsOpen = false;
            m_IsClose = false;

            TimeSpan ts = TimeManager.Instance.GetLeftTime(m_StartTime);
            TimeSpan tse = TimeManager.Instance.GetLeftTime(m_EndTime);

            DateTime nowtime = TimeManager.Instance.GetTimeNow();

            bool istoday = false;
            if (m_OpenDayOfWeek.Count == 0 || m_OpenDayOfWeek.Contains((int)nowtime.DayOfWeek))
            {
                istoday = true;
            }

            // All of these must hold: the left time to the start is negative, the left time to the
            // end is positive, the hour lies in [open, end) and today is an allowed weekday. With
            // start 2 days ago, end in 5 days, hours 10–22 and an empty weekday list, 15:00 is
            // open and 23:00 is not.
            if (ts.TotalHours < 0 && tse.TotalHours > 0 && nowtime.Hour >= m_OpenTimeInDay && nowtime.Hour < m_EndTimeInDay && istoday)
            {
                m_IsOpen = true;
                result = true;
            }
            else if (tse.TotalHours < 0)
            {
                m_IsClose = true;
            }

            return result;
        }
        /// <summary>
        /// 获取随机boss的关卡id
        /// </summary>
        public int GetRandomBossLevelId()
        {
            int id = 0;
            // The level id is taken from ActiveArg2 only for RandomBoss rows; every other type
            // returns 0.
            if(m_Type == ActiveType.RandomBoss)
            {
                try
                {
                    id = int.Parse(m_ActiveArg2);
                }
                catch (Exception e){
                    GameDebug.LogWarning(e.Message);
                }
            }
            return id;
        }
		/// <summary>
		/// 获取奖励次数
		/// </summary>
		/// <returns>The re charge count count.</returns>
        public int GetReChargeCountCount()
        {
            int id = 0;
            // Same parsing as GetRandomBossLevelId, applied to Recharge rows; it returns 0 for
            // other types or when ActiveArg2 fails to parse.
            if(m_Type == ActiveType.Recharge)
            {
                try
                {
                    id = int.Parse(m_ActiveArg2);
                }
                catch (Exception e)
                {
                    GameDebug.LogWarning(e.Message);
                }
            }
            return id;
        }
        /// <summary>
        /// 排序
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public int CompareTo(object obj)
        {
            int score = 0;
            ActiveData act = obj as ActiveData;

            // The score is priority minus open bonus minus new bonus, and List.Sort puts lower
            // scores first. For example, an open, new row with priority 5 scores 5 − 10000 − 10000
            // = −19995 and comes before a closed row with priority 99, which scores 99.
            score = (m_PriorLevel-GetOpenScore() - GetNewMaskScore()) - (act.PriorLevel-act.GetOpenScore() - act.GetNewMaskScore());

            return score;
        }

        /// <summary>
        /// 开启加分
        /// </summary>
        /// <returns></returns>
        public int GetOpenScore()
        {
            int score = 0;
            // The flag is the cached one, so the order is only current if IsOpen was refreshed
            // before sorting.
            if(m_IsOpen==true)
            {
                score = 10000;
            }
            return score;
        }

        /// <summary>
        /// new分数 加分
        /// </summary>
        /// <returns></returns>
        public int GetNewMaskScore()
        {
            int score = 0;
            bool isnew = false;
            // OneRMBBuy and SixRMBBuy always count as new. Sign, SevenDayReward, SpeLoginReward
            // and DailyTask ask GameUIManager for their marker.
            switch (m_Type)
            {
                case ActiveType.OneRMBBuy:
                    isnew = true;
                    break;
                case ActiveType.Sign:
                    isnew=GameUIManager.Instance.GetIsNewMask(NewMaskType.Sign);
                    break;
                case ActiveType.SevenDayReward:
                    isnew = GameUIManager.Instance.GetIsNewMask(NewMaskType.SevenDayReward);
                    break;
                case ActiveType.SpeLoginReward:
                    isnew = GameUIManager.Instance.GetIsNewMask(NewMaskType.SpeLoginReward);
                    break;
                case ActiveType.DailyTask:
                    isnew = GameUIManager.Instance.GetIsNewMask(NewMaskType.DailyTask);
                    break;
                case ActiveType.SixRMBBuy:
                    isnew = true;
                    break;
                default:
                    // Other types count as new whenever they are open, so an open row of such a
                    // type gets both 10000 bonuses.
                    isnew = m_IsOpen;
                    break;
            }

            if (isnew == true)
            {
                score = 10000;
            }
            return score;
        }

    }


    /// <summary>
    /// Equality is plain enum equality, and the hash is the enum's integer value.
    /// </summary>
    public class ActiveTypeCompare : IEqualityComparer<ActiveType>
    {
        public bool Equals(ActiveType x, ActiveType y)
        {
            return x == y;
        }

        public int GetHashCode(ActiveType obj)
        {
            return (int)obj;
        }
    }

}
