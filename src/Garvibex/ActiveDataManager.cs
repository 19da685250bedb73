/*
 * Singleton table of ActiveData rows that answers which activities to list and whether a given
 * type is running. GetAllActiveData builds the sorted display list. Some types (seven-day reward,
 * sign-in, daily task, the two purchase offers) are treated as always on, subject to user purchase
 * or claim state read from UserDataManager. The other types go through IsActiveCanShow and
 * CheckOpenTime. The lookup methods scan m_DataList in enumeration order and return the first
 * match. Many of them also refresh each row's IsOpen and IsClose as a side effect.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using PelviRio;
using Garvibex.UI;

namespace Garvibex
{
    /// <summary>
    /// 活动数据管理
    /// </summary>
    public class ActiveDataManager : GameDataBase<ActiveData>
    {
        private ActiveDataManager()
        {

        }

        /// <summary>
        /// Created once during type initialisation; the private constructor means Instance is the
        /// only way in.
        /// </summary>
        private static ActiveDataManager m_Instance = new ActiveDataManager();

        /// <summary>
        /// 获取出所有的开启活动
        /// </summary>
        /// <returns></returns>
        public List<ActiveData> GetAllActiveData()
        {
            // tempdata collects rows to show that are open or forced on. unopendata collects
            // visible rows whose time check failed; these may be appended later.
            List<ActiveData> tempdata = new List<ActiveData>();

            List<ActiveData> unopendata = new List<ActiveData>();

            Dictionary<int, CSVData>.Enumerator enumerator = m_DataList.GetEnumerator();
            while (enumerator.MoveNext())
            {
                ActiveData act = enumerator.Current.Value as ActiveData;
                if (act.Type == ActiveType.SevenDayReward)
                {
                    if (UserDataManager.Instance.UserCurrencyData.HadSevenDayRewardAllGet() == false)
                    {
                        // Forced-on types get IsOpen set directly without any calendar check.
                        // Their score in CompareTo then reflects that.
                        act.IsOpen = true;
                        tempdata.Add(act);
                    }
                }
                else if (act.Type == ActiveType.Sign)
                {
                    act.IsOpen = true;
                    tempdata.Add(act);
                }
                else if (act.Type == ActiveType.DailyTask)
                {
                    act.IsOpen = true;
                    tempdata.Add(act);
                }
                else if (act.Type == ActiveType.OneRMBBuy)
                {
                    if (UserDataManager.Instance.UserCurrencyData.IsOneRMBHadBuy() == false)
                    {
                        act.IsOpen = true;
                        tempdata.Add(act);
                    }
                }
                else if (act.Type == ActiveType.SixRMBBuy)
                {
                    // The six-yuan offer appears only after the one-yuan offer is bought and only
                    // while the six-yuan one is not yet bought.
                    if (UserDataManager.Instance.UserCurrencyData.IsOneRMBHadBuy() && UserDataManager.Instance.UserCurrencyData.IsSixRMBHadBuy() == false)
                    {
                        act.IsOpen = true;
                        tempdata.Add(act);
                    }
                }
                else if (act.IsActiveCanShow())
                {
                    if (act.CheckOpenTime())
                    {
                        tempdata.Add(act);
                    }
                    else
                    {
                        unopendata.Add(act);
                    }
                }
            }

            for (int i = 0; i < unopendata.Count; i++)
            {
                // An unopened row is added only when no row of its type is present yet, counting
                // earlier unopened additions. So each type appears at most once this way, and
                // never beside an open row of the same type.
                if (tempdata.Find(s => s.Type == unopendata[i].Type) == null)
                {
                    tempdata.Add(unopendata[i]);
                }
            }

            // Sorts with ActiveData.CompareTo, using the IsOpen values set above.
            tempdata.Sort();

            return tempdata;
        }

        /// <summary>
        /// Returns the first row of the type, in dictionary order, that is visible (or igoreCanSee
        /// is true) and currently running; otherwise null. The five forced types skip the time
        /// check and also skip the user-state checks that GetAllActiveData applies.
        /// </summary>
        public ActiveData GetActiveDataByType(ActiveType type,bool igoreCanSee=false)
        {
            ActiveData tempactive = null;

            Dictionary<int, CSVData>.Enumerator enumerator = m_DataList.GetEnumerator();
            while (enumerator.MoveNext())
            {
                ActiveData act = enumerator.Current.Value as ActiveData;
                if (act.Type == type)
                {
                    if (igoreCanSee == true || act.IsActiveCanShow())
                    {
                        if (act.Type == ActiveType.DailyTask ||
                            act.Type == ActiveType.OneRMBBuy ||
                            act.Type == ActiveType.SevenDayReward ||
                            act.Type == ActiveType.Sign||
                            act.Type==ActiveType.SixRMBBuy)
                        {
                            tempactive = act;
                            break;
                        }
                        else
                        {
                            // CheckOpenTime also updates the row's cached flags, even when the row
                            // is not chosen.
                            if (act.CheckOpenTime())
                            {
                                tempactive = act;
                                break;
                            }
                        }
                    }
                }
            }

            return tempactive;
        }

        public ActiveData GetNextActiveDataByType(ActiveType type, bool igoreCanSee = false)
        {
            ActiveData tempactive = null;

            // A currently running row of the type is preferred and is looked up with visibility
            // ignored, whatever igoreCanSee is.
            tempactive = GetActiveDataByType(type, true);
            if (tempactive == null)
            {
                Dictionary<int, CSVData>.Enumerator enumerator = m_DataList.GetEnumerator();
                while (enumerator.MoveNext())
                {
                    ActiveData act = enumerator.Current.Value as ActiveData;
                    if (act.Type == type)
                    {
                        if (igoreCanSee == true || act.IsActiveCanShow())
                        {
                            // The fallback only considers WeekBattle rows whose start is still
                            // ahead. For any other type the method returns null when nothing is
                            // running. The first such row in dictionary order is taken, not
                            // necessarily the earliest start.
                            if (act.Type == ActiveType.WeekBattle)
                            {
                                if (TimeManager.Instance.GetLeftTime(act.StartTime).TotalHours > 0)
                                {
                         
                                    tempactive = act;
                                    break;
                                }
                            }
                        }
                    }
                }

            }
            

            return tempactive;
        }

        public bool IsActiveOpen(ActiveType type, bool igoreCanSee = false)
        {
            // True exactly when GetActiveDataByType finds a running, qualifying row.
            return GetActiveDataByType(type, igoreCanSee) != null;
        }

        public static ActiveDataManager Instance
        {
            get { return m_Instance; }
        }

        public bool CheckWeekBattleData()
        {
            // Looks up a running WeekBattle row with visibility ignored. The user's week-battle
            // state is checked only when one exists, and the return value tells the caller whether
            // that happened.
            ActiveData data = GetActiveDataByType(ActiveType.WeekBattle, true);
            if (data == null)
            {
                return false;
            }
            else
            {
                UserInfoData userData = Singleton<UserDataManager>.Instance.UserInfoData;
                userData.CheckWeekBattle(data);
            }
            return true;
        }

    }
}
