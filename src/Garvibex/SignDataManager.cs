/*
 * Holds a single shared SignData table and picks the entry whose date falls on today's date as
 * reported by TimeManager.
 */
using PelviRio;
using UnityEngine;

namespace Garvibex
{
    public class SignDataManager : GameDataBase<SignData>
    {
        private SignDataManager() { }
        /// <summary>
        /// Created eagerly once; the private constructor leaves Instance as the only way to reach
        /// it.
        /// </summary>
        private static SignDataManager m_Instance = new SignDataManager();


        /// <summary>
        /// 获得签到数据
        /// </summary>
        /// <returns>如果数据表中没有该数据，返回Null</returns>
        public SignData GetTodaySignData()
        {
            SignData ret_val = null;
            System.DateTime now = TimeManager.Instance.GetTimeNow();
            // The loop never breaks, so if several entries share today's date, the last one
            // visited is returned.
            foreach (var pair in m_DataList)
            {
                SignData data = (SignData)pair.Value;
                if (GameUtility.IsDateSameDay(data.DateTime, now))
                {
                    ret_val = data;
                }
            }
            return ret_val;
        }

        public static SignDataManager Instance
        {
            get
            {
                return m_Instance;
            }
        }
    }
}
