/*
 * Holds per-level reward rows, each with three star-tier lists of RandomReward entries, and
 * answers lookups by level id. All three lookups scan the rows and stop at the first one whose
 * LevelId matches. A level listed twice therefore only ever uses whichever of its rows comes first
 * in iteration order.
 */
using UnityEngine;
using PelviRio;
using System.Collections.Generic;

namespace Garvibex
{
    public class HighLevelRewardDataManager : GameDataBase<HighLevelRewardData>
    {
        private HighLevelRewardDataManager()
        { }

        private static HighLevelRewardDataManager m_Instance = new HighLevelRewardDataManager();

        /// <summary>
        /// Collects the distinct item ids across the three tiers of the level's row, in tier order,
        /// each as a UserItemData with count 0. Example: tier 1 with items 101 and 102 plus tier 2
        /// with 102 and 103 gives 101, 102, 103. An unknown level gives an empty list, not null.
        /// </summary>
        public List<UserItemData> GetAllRewardByLevel(int levelid)
        {
            List<UserItemData> rewardList = new List<UserItemData>();
            foreach (var kv in m_DataList)
            {
                HighLevelRewardData data = (HighLevelRewardData)kv.Value;
                if (data.LevelId == levelid)
                {
                    for (int i = 0; i < data.Star1Reward.Count; i++)
                    {
                        int itemid = data.Star1Reward[i].ItemId;
                        // Exists scans the whole result list each time; this is how duplicates
                        // within and across tiers are dropped.
                        if (!rewardList.Exists(s => ((int)s.ItemId == itemid) ? true : false))
                        {
                            rewardList.Add(new UserItemData(itemid, 0));
                        }
                    }

                    for (int i = 0; i < data.Star2Reward.Count; i++)
                    {
                        int itemid = data.Star2Reward[i].ItemId;
                        if (!rewardList.Exists(s => ((int)s.ItemId == itemid) ? true : false))
                        {
                            rewardList.Add(new UserItemData(itemid, 0));
                        }
                    }

                    for (int i = 0; i < data.Star3Reward.Count; i++)
                    {
                        int itemid = data.Star3Reward[i].ItemId;
                        if (!rewardList.Exists(s => ((int)s.ItemId == itemid) ? true : false))
                        {
                            rewardList.Add(new UserItemData(itemid, 0));
                        }
                    }

                    break;
                }
            }

            return rewardList;
        }

        /// <summary>
        /// Draws only from Star1Reward; the other two tiers play no part. Returns null if the level
        /// is not found, and otherwise whatever GameUtility.GetRandomItemInList returns for that
        /// list.
        /// </summary>
        public UserItemData GetRandomOne(int levelid)
        {
            UserItemData uid = null;

            foreach (var kv in m_DataList)
            {
                HighLevelRewardData data = (HighLevelRewardData)kv.Value;
                if (data.LevelId == levelid)
                {
                    List<RandomReward> rewardlist = null;
                    rewardlist = data.Star1Reward;

                    if (rewardlist != null)
                    {
                        uid = GameUtility.GetRandomItemInList(rewardlist);
                    }

                    break;
                }
            }

            return uid;
        }

        /// <summary>
        /// Returns the matching row itself, or null when no row has that LevelId.
        /// </summary>
        public HighLevelRewardData GetDataByLevel(int levelid)
        {
            HighLevelRewardData data = null;
            foreach (var kv in m_DataList)
            {
                HighLevelRewardData findData = (HighLevelRewardData)kv.Value;
                if (findData.LevelId == levelid)
                {
                    data = findData;
                    break;
                }
            }

            return data;
        }


        public static HighLevelRewardDataManager Instance
        {
            get
            {
                return m_Instance;
            }
        }
    }

    public class HighLevelRewardData:CSVData
    {
        private int m_LevelId;
        private string m_ShowIconName;

        /// <summary>
        /// Initialized empty so the getters return an empty list, not null, before ParseCSV runs.
        /// </summary>
        private List<RandomReward> m_Star1Reward = new  List<RandomReward>();
        private List<RandomReward> m_Star2Reward = new List<RandomReward>();
        private List<RandomReward> m_Star3Reward = new List<RandomReward>();

        public HighLevelRewardData()
        {

        }

        public int LevelId
        {
            get { return m_LevelId; }
        }

        public string ShowIconName
        {
            get{return m_ShowIconName;}
        }

        public List<RandomReward> Star1Reward
        {
            get{return m_Star1Reward;}
        }

        public List<RandomReward> Star2Reward
        {
            get { return m_Star2Reward; }
        }

        public List<RandomReward> Star3Reward
        {
            get { return m_Star3Reward; }
        }

        /// <summary>
        /// Column order is id, level id, icon name, then the three tier lists. Each parsed list
        /// replaces the empty list created by the field initializer.
        /// </summary>
        public override bool ParseCSV(string[] ItemData)
        {
            bool bRes = true;
            CSVUtility csv = new CSVUtility(ItemData);
            m_Id = csv.GetInt;
            m_LevelId = csv.GetInt;
            m_ShowIconName = csv.GetString;
            m_Star1Reward = csv.GetListT<RandomReward>();
            m_Star2Reward = csv.GetListT<RandomReward>();
            m_Star3Reward = csv.GetListT<RandomReward>();
            return bRes;
        }
    }

    public class  RandomReward:CSVData
    {
        private int m_ItemId;
        private int m_Count;
        private int m_Percent;

        public RandomReward()
        {

        }

        public int ItemId
        {
            get{return m_ItemId;}
        }

        public int Count
        {
            get{return m_Count;}
        }

        public int Percent
        {
            get{return m_Percent;}
        }

        /// <summary>
        /// Reads three ints in order: item id, count, percent.
        /// </summary>
        public override bool ParseCSV(string[] ItemData)
        {
            bool bRes = true;
            CSVUtility csv = new CSVUtility(ItemData);
            m_ItemId = csv.GetInt;
            m_Count = csv.GetInt;
            m_Percent = csv.GetInt;
            return bRes;
        }
    }
}
