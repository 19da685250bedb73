/*
 * Singleton queries over the loaded level table, several of which fill caches on first use.
 * GetDataIdList groups level ids above 150000 for the level map: each Normal level forms a one-id
 * group and each High level pool forms one group holding all its ids, and the result is cached
 * against the unlock level it was built for. Wanted levels are bucketed by pool index, week-battle
 * levels by scene and active id, and level counts by scene, each filled once from m_DataList.
 * Those three caches are not rebuilt once filled, so the table must be loaded before the first
 * query that uses them.
 */
using System.Collections.Generic;
using UnityEngine;
using Garvibex;
using PelviRio;

namespace Garvibex
{
    public class LevelDataManager : GameDataBase<LevelData>
    {
        private LevelDataManager() { }

        private static LevelDataManager m_Instance = new LevelDataManager();
        /// <summary>
        /// Cached level-map groups; null until first built, and rebuilt only when a different
        /// unlock level is requested.
        /// </summary>
        private List<List<int>> m_DataIdList = null;
        /// <summary>
        /// Unlock level that m_DataIdList was built for.
        /// </summary>
        private int m_ListUnLockLevel;
        /// <summary>
        /// Indexed by the LevelPool of Wanted levels; each bucket lists the level ids in that pool
        /// and may be empty.
        /// </summary>
        private List<List<int>> m_WantedLevel = new List<List<int>>();
        /// <summary>
        /// Keyed by (scene, active id) of WeekBattle levels; a level appears under each of its
        /// ActiveId values.
        /// </summary>
        private Dictionary<KeyValuePair<LevelScene,int>, List<int>> m_WeekBattleLevel = new Dictionary<KeyValuePair<LevelScene, int>, List<int>>();
        /// <summary>
        /// Per-scene level counts, filled on the first GetLevelCountByScene call.
        /// </summary>
        private Dictionary<LevelScene, int> m_LevelCountInScene = new Dictionary<LevelScene, int>();

        /// <summary>
        /// Refreshes the group cache for the user's current unlock level and returns the number of
        /// groups, so a High pool counts once however many levels it holds.
        /// </summary>
        public int GetLevelCount()
        {
            int count = 0;
            GetDataIdList(Singleton<UserDataManager>.Instance.UserLevelData.UnLockLevelId);
            if (m_DataIdList != null)
            {
                count = m_DataIdList.Count;
            }
            return count;
        }

        /// <summary>
        /// Rebuilds only when the cache is empty or was built for another unlock level; otherwise
        /// it returns the same list instance, so changes made by callers persist in the cache.
        /// </summary>
        public List<List<int>> GetDataIdList(int UnLockLevel)
        {
            if (m_DataIdList == null || m_ListUnLockLevel != UnLockLevel) 
            {
                UnLockLevelData UnlockData = UnLockLevelDataManager.Instance.GetData(UnLockLevel);
                bool bHaveUnlockData = false;
                m_ListUnLockLevel = UnLockLevel;
                // With unlock data, only levels whose scene is at or below the unlocked scene are
                // grouped; without it, the else branch groups every level id above 150000.
                if (null != UnlockData && !bHaveUnlockData)
                {
                    m_DataIdList = new List<List<int>>();
                    foreach (KeyValuePair<int, CSVData> kv in m_DataList)
                    {
                        LevelData data = (LevelData)kv.Value;
                        if (data.Id > 150000 && data.LevelScene <= UnlockData.UnLockLevelScene)
                        {
                            List<int> templist = new List<int>();
                            bool hadfind = false;
                            // Skips ids already placed in a group; this is how the other members
                            // of a High pool, added all at once with their pool, avoid being
                            // grouped twice.
                            for (int i = 0; i < m_DataIdList.Count; i++)
                            {
                                if (m_DataIdList[i].Contains(data.Id))
                                {
                                    hadfind = true;
                                    break;
                                }

                            }
                            if (false == hadfind)
                            {
                                if (data.LevelType == LevelType.Normal)
                                {
                                    templist.Add(data.Id);
                                    m_DataIdList.Add(templist);
                                }
                                else if (data.LevelType == LevelType.High)
                                {
                                    // Adds the whole pool, in table order, as a single group the
                                    // first time any member of that pool is met.
                                    m_DataIdList.Add(GetAllHighLevelByPool(data.LevelPool));
                                }
                            }
                        }
                    }
                }
                else
                {
                    m_DataIdList = new List<List<int>>();
                    foreach (KeyValuePair<int, CSVData> kv in m_DataList)
                    {
                        LevelData data = (LevelData)kv.Value;
                        if (data.Id > 150000)
                        {
                            List<int> templist = new List<int>();
                            bool hadfind = false;
                            for (int i = 0; i < m_DataIdList.Count; i++)
                            {
                                if (m_DataIdList[i].Contains(data.Id))
                                {
                                    hadfind = true;
                                    break;
                                }
                            }
                            if (false == hadfind)
                            {
                                if (data.LevelType == LevelType.Normal)
                                {
                                    templist.Add(data.Id);
                                    m_DataIdList.Add(templist);
                                }
                                else if (data.LevelType == LevelType.High)
                                {
                                    m_DataIdList.Add(GetAllHighLevelByPool(data.LevelPool));
                                }
                            }
                        }
                    }
                }
            }
            return m_DataIdList;
        }

        /// <summary>
        /// Keeps the cached groups whose first id maps, through GameUtility.GetLevelByLevelId, to
        /// an index from data.FromLevel to data.EndLevel inclusive. For example, with 11 to 20, a
        /// group whose first level has index 20 is kept and one at 21 is not. A High pool is judged
        /// only by its first id.
        /// </summary>
        public List<List<int>> GetDataIdList(int UnLockLevel,MapLandData data)
        {
            List<List<int>> DataList = new List<List<int>>();
            if (m_DataIdList == null || m_ListUnLockLevel != UnLockLevel)
            {
                // Makes sure m_DataIdList matches this unlock level before it is indexed below.
                GetDataIdList(UnLockLevel);
            }
            for (int i = 0; i < m_DataIdList.Count;i++)
            {
                int levelindex = GameUtility.GetLevelByLevelId(m_DataIdList[i][0]);
                if (levelindex >= data.FromLevel && levelindex <= data.EndLevel)
                {
                    DataList.Add(m_DataIdList[i]);
                }
            }
            return DataList;
        }

        /// <summary>
        /// Returns every High level id in PoolId in table order; the list is empty when the pool
        /// has none.
        /// </summary>
        public List<int> GetAllHighLevelByPool(int PoolId)
        {
            List<int> list = new List<int>();
            foreach(KeyValuePair<int,CSVData> kv in m_DataList)
            {
                LevelData data = (LevelData)kv.Value;
                if (data.LevelType == LevelType.High && data.LevelPool == PoolId)
                    list.Add(data.Id);
            }
            return list;
        }

        /// <summary>
        /// For Normal and High levels, LevelPanID values above 100000 have 100000 removed, so
        /// 100037 gives 37 and 37 stays 37. Other types or unknown ids give 0, and a negative
        /// result is logged and replaced by 0.
        /// </summary>
        public int GetLevelIndex(int levelid)
        {
            int index = 0;
            LevelData data = GetData(levelid);
            if (data != null)
            {
                if (data.LevelType == LevelType.Normal || data.LevelType == LevelType.High)
                {
                    if (data.LevelPanID > 100000)
                    {
                        index = data.LevelPanID - 100000;
                    }
                    else
                    {
                        index = data.LevelPanID;

                    }
                }
            }
            if (index < 0)
            {
                Debug.LogWarning(string.Format("getlevelindex error!,levelid:{0}", levelid));
                index = 0;
            }
            return index;
        }

        /// <summary>
        /// Returns the smallest level id in the scene on which the user has fewer than 3 stars,
        /// skipping the demo level; 0 means every level there has 3 stars or the scene has no
        /// levels.
        /// </summary>
        public int GetFirstNot3StarLevelInLevelScene(LevelScene scene)
        {
            int findid = 0;
            foreach (KeyValuePair<int, CSVData> kv in m_DataList)
            {
                if (kv.Key == GameUtility.DemoLevelID)
                    continue;
                LevelData data = (LevelData)kv.Value;
                int userStar = Singleton<UserDataManager>.Instance.UserLevelData.GetStarByLevelId(kv.Key);
                if (data.LevelScene == scene)
                {

                    if (userStar < 3 && (findid > data.Id || findid == 0))
                    {
                        findid = kv.Key;
                    }

                }
            }
            return findid;
        }

        /// <summary>
        /// Returns the first level id, in table iteration order, whose mapped index equals index,
        /// or 0.
        /// </summary>
        public int GetLevelIdByIndex(int index)
        {
            int findid = 0;
            foreach (KeyValuePair<int, CSVData> kv in m_DataList)
            {
                if (GameUtility.GetLevelByLevelId(kv.Key) == index)
                {
                    findid = kv.Key;
                    break;
                }
            }
            return findid;
        }

        /// <summary>
        /// Stops at the first level that maps to index: a Normal level gives just its id, a High
        /// level gives its whole pool, and other types give an empty list.
        /// </summary>
        public List<int> GetLevelIdsByIndex(int index)
        {
            List<int> findids = new List<int>();
            foreach (KeyValuePair<int, CSVData> kv in m_DataList)
            {
                LevelData data = (LevelData)kv.Value;
                if (GameUtility.GetLevelByLevelId(kv.Key) == index)
                {
                    if (data.LevelType == LevelType.Normal)
                    {
                        findids.Add(kv.Key);
                    }
                    else if (data.LevelType == LevelType.High)
                    {
                        findids = GetAllHighLevelByPool(data.LevelPool);
                    }
                    break;
                }
            }
            return findids;
        }

        /// <summary>
        /// Filled once. Each Normal level adds one and each distinct High pool adds one, while
        /// whichever level of a scene is met first sets that scene's count to 1 whatever its type;
        /// the demo level is skipped. Later calls only read the cache, and a scene with no levels
        /// gives 0.
        /// </summary>
        public int GetLevelCountByScene(LevelScene scene)
        {
            int count = 0;
            if (m_LevelCountInScene.Count == 0)
            {
                // Records, per scene, the High pools that have already been counted.
                Dictionary<LevelScene, List<int>> dicInsceneHigh = new Dictionary<LevelScene, List<int>>();
                foreach (KeyValuePair<int, CSVData> kv in m_DataList)
                {
                    if (kv.Key == GameUtility.DemoLevelID)
                        continue;
                    LevelData data = (LevelData)kv.Value;

                    if (data.LevelType == LevelType.High && (dicInsceneHigh.ContainsKey(data.LevelScene) == false))
                    {
                        dicInsceneHigh[data.LevelScene] = new List<int>();
                    }

                    if (m_LevelCountInScene.ContainsKey(data.LevelScene))
                    {
                        if (data.LevelType == LevelType.Normal)
                        {
                            m_LevelCountInScene[data.LevelScene]++;
                        }
                        else if (data.LevelType == LevelType.High)
                        {
                            if (!dicInsceneHigh[data.LevelScene].Contains(data.LevelPool))//只有在场景中不包含当前关卡的时候才加一
                            {
                                m_LevelCountInScene[data.LevelScene]++;
                            }
                        }

                    }
                    else
                    {
                        m_LevelCountInScene[data.LevelScene] = 1;

                    }


                    if (data.LevelType == LevelType.High)
                    {
                        if (dicInsceneHigh.ContainsKey(data.LevelScene))
                        {
                            dicInsceneHigh[data.LevelScene].Add(data.LevelPool);
                        }
                        else if (!dicInsceneHigh[data.LevelScene].Contains(data.LevelPool))
                        {
                            dicInsceneHigh[data.LevelScene].Add(data.LevelPool);
                        }
                    }
                }
            }
            if (m_LevelCountInScene.ContainsKey(scene))
            {
                count = m_LevelCountInScene[scene];
            }


            return count;
        }

        /// <summary>
        /// Picks a random wanted level from the band that matches the user's current level index.
        /// </summary>
        public int RandomWantedLevel()
        {
            return RandomWantedLevelByIndex(GetWantedIndexByLevelIndex(Singleton<UserDataManager>.Instance.UserLevelData.CurrentLevelIndex));
        }

        /// <summary>
        /// Every 200 level indices share one wanted index: 0 to 199 give 0, and 450 gives 2.
        /// </summary>
        public int GetWantedIndexByLevelIndex(int levelindex)
        {
            return levelindex/200;
        }

        /// <summary>
        /// A wanted index can be played once the user's current band has reached it; at level index
        /// 450, wanted indices 0 to 2 qualify.
        /// </summary>
        public bool IsWantedIndexCanBePlay(int wantedindex)
        {
            return GetWantedIndexByLevelIndex(Singleton<UserDataManager>.Instance.UserLevelData.CurrentLevelIndex) >= wantedindex;
        }

        /// <summary>
        /// Walks down from index to 0 and picks at random from the first non-empty wanted pool, so
        /// a missing or empty pool falls back to a lower one. With pools [a], [], [b,c], index 3 is
        /// out of range, so pool 2 is tried next and b or c is picked. Returns 0 when every pool is
        /// empty.
        /// </summary>
        public int RandomWantedLevelByIndex(int index)
        {
            int findid = 0;

            InitWantedDic();
            if (m_WantedLevel.Count > 0)
            {

                for (int wantedIndex = index; wantedIndex >= 0; wantedIndex--)
                {
                    if (wantedIndex < m_WantedLevel.Count)
                    {
                        List<int> waitedplay = m_WantedLevel[wantedIndex];
                        if (waitedplay.Count > 0)
                        {
                            int playId = MathUtility.GetIntRandom(waitedplay.Count);
                            // Keeps the random index within the pool before reading from it.
                            if (playId < waitedplay.Count)
                            {
                                findid = waitedplay[playId];
                            }
                            break;
                        }
                    
                    }
                }
            }
            return findid;
        }

        /// <summary>
        /// True when moving from oldlevel to newlevel enters a higher wanted band that contains at
        /// least one wanted level; the bands above the old one, up to and including the new one,
        /// are checked. For level indices 180 and 420, bands 2 and then 1 are checked. An oldlevel
        /// of 0 always gives false.
        /// </summary>
        public bool IsHadNewWantedEnemy(int oldlevel,int newlevel)
        {
            bool bHadFind = false;
            InitWantedDic();
            if (m_WantedLevel.Count > 0)
            {
                int oldwantedIndex = GetWantedIndexByLevelIndex(GameUtility.GetLevelByLevelId(oldlevel));
                int newwantedIndex = GetWantedIndexByLevelIndex(GameUtility.GetLevelByLevelId(newlevel));
                if (oldlevel != 0 && oldwantedIndex != newwantedIndex && newwantedIndex > oldwantedIndex)
                {
                    for (int wantedIndex = newwantedIndex; wantedIndex > oldwantedIndex; wantedIndex--)
                    {

                        if (wantedIndex < m_WantedLevel.Count)
                        {
                            if (m_WantedLevel[wantedIndex].Count > 0)
                            {
                                bHadFind = true;
                                break;
                            }
                        }

                    }
                }
            }
            return bHadFind;
        }

        /// <summary>
        /// Fills m_WantedLevel once from every Wanted level and grows the list so that index
        /// LevelPool exists; with one bucket and LevelPool 3, three empty buckets are added to make
        /// four.
        /// </summary>
        private void InitWantedDic()
        {
            if (m_WantedLevel.Count == 0)//初始化下
            {
                foreach (KeyValuePair<int, CSVData> kv in m_DataList)
                {
                    LevelData data = (LevelData)kv.Value;
                    if (data.LevelType == LevelType.Wanted)
                    {
                        if (data.LevelPool >= m_WantedLevel.Count)
                        {
                            int count = data.LevelPool - m_WantedLevel.Count + 1;
                            for (int i = 0; i < count; i++)
                            {
                                m_WantedLevel.Add(new List<int>());
                            }
                        }

                        if (data.LevelPool < m_WantedLevel.Count)
                        {
                            m_WantedLevel[data.LevelPool].Add(data.Id);
                        }
                        else
                        {
                            Debug.LogError("add wantedlevel fail");
                        }
                    }
                }
            }
        }

        /// <summary>
        /// On the first call, builds the (scene, active id) map. It then looks up the user's
        /// WeekBattleId in the current scene and in each lower scene, and takes a random level from
        /// the first scene that has one via RandomSelectList. Returns 0 when no scene matches.
        /// </summary>
        public int RandomWeekBattleLevel()
        {
            int findid = 0;
            if(m_WeekBattleLevel.Count == 0)
            {
                foreach(KeyValuePair<int,CSVData> kv in m_DataList)
                {
                    LevelData data = (LevelData)kv.Value;
                    if(data.LevelType == LevelType.WeekBattle)
                    {
                        for(int i = 0; i < data.ActiveId.Count; i++)
                        {

                            KeyValuePair<LevelScene, int> temp = new KeyValuePair<LevelScene, int>(data.LevelScene, data.ActiveId[i]);
                            if(!m_WeekBattleLevel.ContainsKey(temp))
                            {
                                List<int> levellist = new List<int>();
                                m_WeekBattleLevel[temp] = levellist;
                            }
                            m_WeekBattleLevel[temp].Add(data.Id);

                        }
                    }
                }
            }
            if(m_WeekBattleLevel.Count > 0)
            {
                LevelScene scene = Singleton<UserDataManager>.Instance.UserLevelData.CurrentLevelScene;


                // The loop stops before scene value 0, so that scene is never searched.
                for (int sceneindex = (int)scene; sceneindex > 0; sceneindex--)
                {
                    LevelScene temp = (LevelScene)sceneindex;

                    int WeekBattleId = Singleton<UserDataManager>.Instance.UserInfoData.WeekBattleId;
                    KeyValuePair<LevelScene, int> temp2 = new KeyValuePair<LevelScene, int>(temp, WeekBattleId);
                    if (m_WeekBattleLevel.ContainsKey(temp2))
                    {
                        List<int> idlist = m_WeekBattleLevel[temp2];
                        findid = idlist.RandomSelectList();
                        break;
                    }
                }
            }
            return findid;
        }

        public static LevelDataManager Instance { get { return m_Instance; } }
    }
}
