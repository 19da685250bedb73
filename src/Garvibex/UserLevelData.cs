/*
 * Keeps the player's level progress: the best score and stars for each level id, the furthest
 * level reached, an unlock counter, a failure count, the levels already started, and flags for UI
 * notices. Most values are held in obscured types. ReadFromFile clears everything and rebuilds it
 * from a JSON object, then recomputes the max-unlock flag and pushes the level to play into
 * GameManager; WriteToFile emits the same keys. After a level is played, SetAndSaveLevelRecord
 * stores the result, may advance the furthest level, saves through UserDataManager, and uploads
 * unsynced scores through CheckUnUpdateLevel, whose batch UpdateScoreSuccess later marks as
 * uploaded. Star totals add normal levels by their own stars and count each high-level pool once.
 */
using PelviRio;
using System;
using System.Collections.Generic;
using SimpleJson;

using CodeStage.AntiCheat.ObscuredTypes;
using Garvibex.UI;

namespace Garvibex
{
	public class UserLevelData : IUserData
	{
		/// <summary>
		/// Written only by RefreshIsMaxUnLock: true when no unlock entry exists for the next unlock
		/// id, so no further unlock is possible.
		/// </summary>
		bool m_IsUnLockLevelMax ;
		/// <summary>
		/// Keyed by level id. Records loaded with ID 0 are dropped, so 0 is never a key after
		/// ReadFromFile.
		/// </summary>
		Dictionary<int,LevelRecord> m_Levels = new Dictionary<int, LevelRecord>();
        /// <summary>
        /// Level id, not index, of the furthest level reached; 0 means none yet. Comparisons go
        /// through CurrentLevelIndex.
        /// </summary>
        ObscuredInt m_currentLevel = 0;
		/// <summary>
		/// Starts at 1 after ClearData and only grows in UnLockLevel; PassAllLevel sets it
		/// directly.
		/// </summary>
		ObscuredInt m_UnLockLevelId = 1;
        ObscuredInt m_FailCount;  //统计在同一关卡失败次数。通关数值清0
        /// <summary>
        /// Keyed by unlock id; each entry lists the icon indexes of the friends shown for that
        /// unlock.
        /// </summary>
        Dictionary<int,LevelUnLock> m_UnLockData = new Dictionary<int, LevelUnLock>();
        /// <summary>
        /// Ids of levels started at least once; FirstStartLevel never adds an id twice.
        /// </summary>
        List<ObscuredInt> m_HadStartLevel = new List<ObscuredInt>();
        ObscuredBool m_HadNewWantedEnemy = false;
        ObscuredBool m_HadNewWeekBattle = false;
        /// <summary>
        /// ClearData does not reset this flag; only SetAndSaveLevelRecord and the setter change it.
        /// </summary>
        bool m_LevelIsDirty = true;  //检查关卡状态是否需要刷新

        /// <summary>
        /// These strings are the saved JSON keys; renaming one makes existing saves lose that field
        /// on load.
        /// </summary>
        private static readonly ObscuredString LEVELSKEY = "levels";
        private static readonly ObscuredString CURRENTLVKEY = "currentLevel";
        private static readonly ObscuredString UNLOCKLEVELKEY = "unlocklevelid";
        private static readonly ObscuredString UNLOCKDATAKEY = "unlockdata";
        private static readonly ObscuredString FAILCOUNTKEY = "fail";
        private static readonly ObscuredString HADSTARTLEVELKEY = "hadstart";
        private static readonly ObscuredString HADNEWWANTEDENEMYKEY = "hadnwe";
        private static readonly ObscuredString HADNEWWEEKBATTLEKEY = "hadnwb";

        public ObscuredInt CurrentLevel
        {
            get{ return m_currentLevel;}
            set{ m_currentLevel=value;}
        }
        /// <summary>
        /// Maps the current level id to its index; progress checks in this class compare indexes,
        /// not raw ids.
        /// </summary>
        public int CurrentLevelIndex
		{
			get
			{
                return GameUtility.GetLevelByLevelId(m_currentLevel);
			}
		}

        public LevelScene CurrentLevelScene
        {
            get { return LevelDataManager.Instance.GetSafeData(m_currentLevel).LevelScene; }
        }

		public int UnLockLevelId
		{
			get
			{
				return m_UnLockLevelId;
			}
		}

		/// <summary>
		/// Unlock id probed by UnLockLevel, RefreshIsMaxUnLock and CanUnLockType; an UnLockLevelId
		/// of 3 gives 4.
		/// </summary>
		public int TryUnLockLevel
		{
			get
			{
				return m_UnLockLevelId+1;
			}
		}

		/// <summary>
		/// Same value as CurrentLevelIndex.
		/// </summary>
		public int Progress
		{
			get
			{
				return CurrentLevelIndex;
			}
		}

		public bool IsUnLockLevelMax
		{
			get
			{
				return m_IsUnLockLevelMax;
			}
		}

        public int FailCount
        {
            get { return m_FailCount; }
        }

        public bool HadNewWantedEnemy
        {
            get { return m_HadNewWantedEnemy; }
        }

        public bool HadNewWeekBattle
        {
            get { return m_HadNewWeekBattle; }
            set { m_HadNewWeekBattle = value; }
        }

        public bool LevelIsDirty
        {
            get { return m_LevelIsDirty; }
            set { m_LevelIsDirty = value; }
        }
		/// <summary>
		/// ClearData runs first, so keys absent from data leave defaults: current level 0 and
		/// unlock id 1. Always returns true.
		/// </summary>
		public bool ReadFromFile(JsonObject data)
		{
			ClearData();
            JsonUtility.TryGetInt(data, CURRENTLVKEY, out m_currentLevel);
            JsonUtility.TryGetInt(data, UNLOCKLEVELKEY, out m_UnLockLevelId);
            JsonUtility.TryGetInt(data, FAILCOUNTKEY, out m_FailCount);
            JsonUtility.TryGetBool(data, HADNEWWANTEDENEMYKEY, out m_HadNewWantedEnemy);
            JsonUtility.AnalysisIntList(data, HADSTARTLEVELKEY, m_HadStartLevel);
            JsonUtility.TryGetBool(data, HADNEWWEEKBATTLEKEY, out m_HadNewWeekBattle);
            object obj;
            // Each element must be a JSON object; levels use Dictionary.Add, so a repeated
            // non-zero id throws, while repeated unlock ids below overwrite.
            if (data.TryGetValue(LEVELSKEY, out obj))
            {
                List<object> objArray = (List<object>)obj;
                if (objArray.Count != 0)
                {
                    for (int i = 0; i < objArray.Count; i++)
                    {
                        JsonObject jsonData = (JsonObject)objArray[i];
                        LevelRecord leveldata = new LevelRecord();
                        leveldata.ReadFromFile(jsonData);
                        if (leveldata.ID != 0)
                        {
                            m_Levels.Add(leveldata.ID, leveldata);
                        }
                    }
                }
            }
            // This key is optional; without it m_UnLockData stays empty.
            object unlockObj = null;
            data.TryGetValue(UNLOCKDATAKEY, out unlockObj);
            if (unlockObj != null)
            {
                List<object> levelarray = (List<object>)unlockObj;
                for (int i = 0; i < levelarray.Count; i++)
                {
                    JsonObject jsonData = (JsonObject)levelarray[i];
                    LevelUnLock leveldata = new LevelUnLock();
                    leveldata.ReadFromFile(jsonData);
                    m_UnLockData[leveldata.UnLockId] = leveldata;
                }
            }
            // Must come after m_UnLockLevelId is loaded, since the flag probes TryUnLockLevel;
            // then the loaded level is pushed to GameManager.
            RefreshIsMaxUnLock();
            RefreshGameManagerCurrentLevel();
			return true;
		}
        
        /// <summary>
        /// Levels and unlock entries are each written as an array of objects in dictionary order.
        /// Keys are inserted with Add, so data is expected to arrive without them.
        /// </summary>
        public void WriteToFile(JsonObject data)
        {
            data.Add(CURRENTLVKEY, m_currentLevel);
            data.Add(UNLOCKLEVELKEY, m_UnLockLevelId);
            data.Add(FAILCOUNTKEY, m_FailCount);
            data.Add(HADNEWWANTEDENEMYKEY, m_HadNewWantedEnemy);
            data.Add(HADNEWWEEKBATTLEKEY, m_HadNewWeekBattle);
            JsonArray levelarray = new JsonArray();
            foreach (var item in m_Levels)
            {
                JsonObject itemdata = new JsonObject();
                item.Value.WriteToFile(itemdata);
                levelarray.Add(itemdata);
            }
            data.Add(LEVELSKEY, levelarray);

            JsonArray levelarray2 = new JsonArray();
            foreach (var item in m_UnLockData)
            {
                JsonObject itemdata = new JsonObject();
                item.Value.WriteToFile(itemdata);
                levelarray2.Add(itemdata);
            }
            data.Add(UNLOCKDATAKEY, levelarray2);
            data.Add(HADSTARTLEVELKEY, JsonUtility.AddListToJsonArray(m_HadStartLevel));
        }
		
		/// <summary>
		/// Leaves m_LevelIsDirty, m_IsUnLockLevelMax and the pending upload list untouched.
		/// </summary>
		public void ClearData()
		{
			m_Levels.Clear ();
            m_currentLevel = 0; 
            m_UnLockLevelId = 1;
            m_FailCount = 0;
            m_UnLockData.Clear();
            m_HadStartLevel.Clear();
            m_HadNewWantedEnemy = false;
            m_HadNewWeekBattle = false;
        }

        public void SetDefaultValue()
        {
        }

        /// <summary>
        /// Returns the number of stars gained. For an existing record, score and stars are raised
        /// independently, only when higher. With 1 saved star and a new result of 3, it returns 2;
        /// a lower score changes nothing.
        /// </summary>
        public int SetAndSaveLevelRecord(int id, int Score, int Star)
		{
            int addstar = 0;
            bool waswrite = false;
            if (m_Levels.ContainsKey(id))
            {
                LevelRecord record = m_Levels[id];
                if (Score > record.Score)
                {
                    record.Score = Score;
                    // A higher score resets the upload flag, so CheckUnUpdateLevel sends it again.
                    record.HadUpdate = 0;
                    waswrite = true;
                }
                if (Star > record.Star)
                {
                    addstar = (Star - record.Star);   //返回增加的星星数
                    record.Star = Star;
                    waswrite = true;
                }
                // LevelRecord is a class, so this re-stores the same object already changed above.
                m_Levels[id] = record;
            }
            else  //第一次打的关卡
            {
                // On a first clear all stars count as gained, even 0.
                addstar = Star;
                LevelRecord record = new LevelRecord();
                record.ID = id;
                record.Score = Score;
                record.Star = Star;
                record.HadUpdate = 0;
                m_Levels[id] = record;
                waswrite = true;

                // Only a first-time record can move progress, and only when its index is past the
                // current one. Replaying a level, or clearing an earlier one, leaves the furthest
                // level alone.
                if (CurrentLevelIndex < GameUtility.GetLevelByLevelId(id))
                {
                    m_LevelIsDirty = true;
                    CurrentLevelNext(id);
                    PlatFormManager.Instance.ReportLevelChange();
                    GameAnalysisManager.Instance.SendMaxLevelProcesssEvent(id);
                }

            }
            // Saves and refreshes the star-quest mask only when something changed; uploads only
            // when the user already has a UDID.
            if (waswrite)
            {
                if (UserDataManager.Instance.UserInfoData.HadUDID())
                {
                    CheckUnUpdateLevel();
                }
                UserDataManager.Instance.WriterToFile(UserDataType.LevelData);
                GameUIManager.Instance.RefreshNewMask(NewMaskType.StarQuest);
            }
            return addstar;
		}

        //刷新游戏关卡缓存
        public void RefreshGameManagerCurrentLevel()
        {
            // Picks the level GameManager should offer. At the maximum it stays on the current
            // level; otherwise it takes the level at the next index. With current index 5,
            // GameManager gets the id at index 6.
            if (m_currentLevel != 0)
            {
                LevelData checkdata = LevelDataManager.Instance.GetData(m_currentLevel);
                // When the id has no level data, m_currentLevel itself is replaced with 150001, so
                // the next save stores that id.
                if (checkdata == null)  //说明找不到关卡，主要是正编辑关卡，或删除了关卡
                {
                    m_currentLevel = 150001;
                }
                if (IsCurrentMaxLevel())
                {
                    GameManager.Instance.CurrentLevel = m_currentLevel;
                }
                else
                {
                    var currIndex = CurrentLevelIndex + 1;
                    GameManager.Instance.CurrentLevel = LevelDataManager.Instance.GetLevelIdByIndex(currIndex);
                }
            }
            else
            {
                // With no level reached, GameManager gets the same fixed id used as the fallback
                // above.
                GameManager.Instance.CurrentLevel = 150001;
            }
            // LastNormalLevel always mirrors the level chosen above.
            GameManager.Instance.LastNormalLevel = GameManager.Instance.CurrentLevel;
        }

        /// <summary>
        /// Sets the new furthest level, clears the fail count and saves. It always returns true.
        /// </summary>
        public bool CurrentLevelNext(int levelid)
        {
            bool hadUnLockLevel = true;
            GameManager.Instance.HadNewLevel = true;
            // Must run before m_currentLevel is overwritten, since it compares the old id with the
            // new one.
            m_HadNewWantedEnemy = LevelDataManager.Instance.IsHadNewWantedEnemy(m_currentLevel, levelid);
            m_currentLevel = levelid;
            m_FailCount = 0;
            UserDataManager.Instance.WriterToFile(UserDataType.LevelData);
            GameUIManager.Instance.RefreshNewMask(NewMaskType.CharLvUp);
            return hadUnLockLevel;
        }

        //解除通缉
        public void ShowUnLockWantedEnemy()
        {
            // Clears the new-wanted-enemy notice set by CurrentLevelNext and saves at once.
            m_HadNewWantedEnemy = false;
            UserDataManager.Instance.WriterToFile(UserDataType.LevelData);
        }

        //取场景星星
        public int GetLevelSceneStarCount(LevelScene scene)
        {
            // Adds up the stars for one scene and skips the demo level. Normal levels add their
            // own stars. The first record found from a high-level pool adds the best star count
            // across the whole pool, and later records from that pool are ignored.
            int result = 0;
            List<int> hadhighpoollist = new List<int>();
            foreach (var item in m_Levels)
            {
                if (item.Key == GameUtility.DemoLevelID)
                    continue;

                // Records whose level data no longer exists add nothing.
                LevelData data = LevelDataManager.Instance.GetData(item.Key);
                if (data != null && data.LevelScene == scene)
                {
                    if (data.LevelType == LevelType.Normal)
                    {
                        result += item.Value.Star;
                    }
                    else if (data.LevelType == LevelType.High && !hadhighpoollist.Contains(data.LevelPool))
                    {
                        hadhighpoollist.Add(data.LevelPool);
                        List<int> idlist = LevelDataManager.Instance.GetAllHighLevelByPool(data.LevelPool);
                        result += GameUtility.GetMaxStarInLevelList(idlist);
                    }
                }
            }
            return result;
        }


        /// <summary>
        /// Returns 0 when the level has no record.
        /// </summary>
        public int GetStarByLevelId(int levelid)
        {
            int result = 0;
            if (m_Levels.ContainsKey(levelid))
            {
                result = m_Levels[levelid].Star;
            }
            return result;
        }

        /// <summary>
        /// Returns a new list, so changes by the caller do not touch the stored entry; an unknown
        /// id gives an empty list.
        /// </summary>
        public List<int> GetUnLockFriend(int unlockid)
        {
            List<int> list = new List<int>();
            if (m_UnLockData.ContainsKey(unlockid))
            {
                list.AddRange(m_UnLockData[unlockid].UnLockFriendIconIndex);
            }
            return list;
        }

        /// <summary>
        /// Same counting as GetLevelSceneStarCount, but over every scene and without skipping the
        /// demo level; CheckUnUpdateLevel sends this total.
        /// </summary>
        public int GetALLStarCount()
        {
            int starcount = 0;
            List<int> hadhighpoollist = new List<int>();
            foreach (var item in m_Levels)
            {
                LevelData data = LevelDataManager.Instance.GetData(item.Key);
                if (data != null)
                {
                    if (data.LevelType == LevelType.Normal)
                    {
                        starcount += item.Value.Star;
                    }
                    else if (data.LevelType == LevelType.High && !hadhighpoollist.Contains(data.LevelPool))
                    {
                        hadhighpoollist.Add(data.LevelPool);
                        List<int> idlist = LevelDataManager.Instance.GetAllHighLevelByPool(data.LevelPool);
                        starcount += GameUtility.GetMaxStarInLevelList(idlist);
                    }
                }
            }
            return starcount;
        }

        //解锁下一关
		public void UnLockLevel()
		{
			// Advances the unlock id by exactly one, and only when configuration has an entry for
			// the next id; otherwise nothing changes and no event fires.
			UnLockLevelData data = UnLockLevelDataManager.Instance.GetData(TryUnLockLevel);
			if(data!=null)
			{
				m_UnLockLevelId+=1;
				RefreshIsMaxUnLock();
                UserDataManager.Instance.WriterToFile(UserDataType.LevelData);
                EventSystem.Instance.FireUnLockLevelEvent(this, null);
            }
        }

        /// <summary>
        /// Compares indexes only, so any level at or below the current index counts as passed,
        /// including the current level, whether or not it has a record.
        /// </summary>
        public bool IsLevelPass(int levelid)
        {
            bool haspass = false;
            if (CurrentLevelIndex >= GameUtility.GetLevelByLevelId(levelid))
            {
                haspass = true;
            }
            return haspass;
        }

        private void RefreshIsMaxUnLock()
		{
            // Re-run whenever m_UnLockLevelId changes through ReadFromFile or UnLockLevel;
            // PassAllLevel does not re-run it.
            if (UnLockLevelDataManager.Instance.GetData(TryUnLockLevel) != null)
            {
                m_IsUnLockLevelMax = false;
            }
            else
            {
                m_IsUnLockLevelMax = true;
            }
        }

        //得到开启的伙伴，供显示
        public void AddUnLockFriend(int IconIndex,int unlocklevel)
		{ 
			// Unlock ids without configuration are ignored; an icon index is appended without a
			// duplicate check.
			if (UnLockLevelDataManager.Instance.GetData(unlocklevel) != null)
			{
                if (m_UnLockData.ContainsKey(unlocklevel))
                {
                    m_UnLockData[unlocklevel].UnLockFriendIconIndex.Add(IconIndex);
                }
                else
                {
                    List<int> list = new List<int>();
                    list.Add(IconIndex);
                    m_UnLockData[unlocklevel] = new LevelUnLock(unlocklevel, list);
                }
            }
		}

        /// <summary>
        /// True once the current index reaches the total level count or the configured
        /// OpenLevelCount, whichever is smaller.
        /// </summary>
        public bool IsCurrentMaxLevel()
        {
            bool ismaxlevel = false;
            if (CurrentLevelIndex >= LevelDataManager.Instance.GetLevelCount() || CurrentLevelIndex >= GameConfigDataManager.Instance.OpenLevelCount)
            {
                ismaxlevel = true;
            }
            return ismaxlevel;
        }

        /// <summary>
        /// Returns the total level count, not an index derived from current progress.
        /// </summary>
        public int LastLevelIndexNow()
        {
            return LevelDataManager.Instance.GetLevelCount();
        }

        //通关解矿工
        public UnLockType CanUnLockType()
        {
            UnLockType unlocktype = UnLockType.None;
            // Only non-None when every existing level is reached while OpenLevelCount is still
            // higher. With 100 levels, OpenLevelCount 120 and index 100, the next unlock entry's
            // type is returned.
            if (IsCurrentMaxLevel() && CurrentLevelIndex < GameConfigDataManager.Instance.OpenLevelCount)
            {
                UnLockLevelData unlockdata = UnLockLevelDataManager.Instance.GetData(TryUnLockLevel);
                if (unlockdata != null)
                {
                    unlocktype = unlockdata.UnLockType;
                }
            }
            return unlocktype;
        }

        //获取关卡分数
        public int GetScoreByLevelid(int levelid)
        {
            // Returns 0 when the level has no record.
            int result = 0;
            if (m_Levels.ContainsKey(levelid))
            {
                result = m_Levels[levelid].Score;
            }
            return result;
        }

        //重置关卡开启,直接开启设定关卡
        public void ResetLevel(int level)
        {
            // For each index from 1 to level, fills in unrecorded ids with 3 stars and Star3Score
            // and makes each one current, so the last one filled ends as the current level.
            // Existing records stay as they are. New records keep HadUpdate 0, so they are still
            // pending upload.
            for (int lid = 1; lid <= level; lid++)
            {
                List<int> ids = LevelDataManager.Instance.GetLevelIdsByIndex(lid);
                // Reads the maximum check before this index's records are filled, and never
                // unlocks at the final index.
                if (lid < level && ids.Count > 0 && IsCurrentMaxLevel())
                {
                    UnLockLevel();
                }
                for (int j = 0; j < ids.Count; j++)
                {
                    if (!m_Levels.ContainsKey(ids[j]))
                    {
                        LevelData data = LevelDataManager.Instance.GetData(ids[j]);
                        if (data != null)
                        {
                            LevelRecord record = new LevelRecord();
                            record.ID = data.Id;
                            record.Score = data.Star3Score;
                            record.Star = 3;
                            m_Levels[data.Id] = record;
                            m_currentLevel = data.Id;
                        }
                    }
                }
            }
            UserDataManager.Instance.WriterToFile(UserDataType.LevelData);
        }

        //重置关卡开启,直接过完所有关卡
        public void PassAllLevel()
        {
            // Writes 3-star records for every normal or high level within OpenLevelCount,
            // replacing existing records, and raises the current level to the numerically largest
            // such id.
            List<LevelData> alllevel = LevelDataManager.Instance.GetAllData();
            for (int i = 0; i < alllevel.Count; i++)
            {
                if(alllevel[i].LevelType==LevelType.Normal||alllevel[i].LevelType==LevelType.High)
                {
                    if (GameUtility.GetLevelByLevelId(alllevel[i].Id) <= GameConfigDataManager.Instance.OpenLevelCount)
                    {
                        LevelRecord record = new LevelRecord();
                        record.ID = alllevel[i].Id;
                        record.Score = alllevel[i].Star3Score;
                        record.Star = 3;
                        m_Levels[alllevel[i].Id] = record;
                        if (m_currentLevel < alllevel[i].Id)
                        {
                            m_currentLevel = alllevel[i].Id;
                        }
                    }
                }
            }
            // Set from the number of unlock entries, without calling RefreshIsMaxUnLock.
            m_UnLockLevelId = UnLockLevelDataManager.Instance.GetAllData().Count;
            UserDataManager.Instance.WriterToFile(UserDataType.LevelData);
        }

        //失败增加失败计数
        public void IncreaseFailCount()
        {
            // Not saved here; the count is written with the next save and reset by
            // CurrentLevelNext and ClearData.
            m_FailCount++;
        }

        //第一次启动关卡，用来统计
        public void FirstStartLevel(int levelid)
        {
            if (!m_HadStartLevel.Contains(levelid))
            {
                m_HadStartLevel.Add(levelid);
            }
        }

        /// <summary>
        /// True when the id was never passed to FirstStartLevel.
        /// </summary>
        public bool IsLevelStartFirst(int levelid)
        {
            return !m_HadStartLevel.Contains(levelid);
        }

        //更新成绩成功
        List<int> m_InUpdateScoreLevel = new List<int>();
        /// <summary>
        /// Marks the batch collected by the latest CheckUnUpdateLevel call as uploaded, then
        /// empties it. Nothing is saved here.
        /// </summary>
        public void UpdateScoreSuccess()
        {
            for (int i = 0; i < m_InUpdateScoreLevel.Count; i++)
            {
                var levelid = m_InUpdateScoreLevel[i];
                if (m_Levels.ContainsKey(levelid))
                {
                    m_Levels[levelid].HadUpdate = 1;
                }
            }
            m_InUpdateScoreLevel.Clear();
        }

        //检查没有更新成功的关卡分数
        public void CheckUnUpdateLevel()
        {
            // Collects records not yet uploaded whose score is above 0 and below
            // GameUtility.MaxScore. One record is sent as UpdateScoreCmd with single strings,
            // several as UpdateLostScoreCmd with parallel lists, and none sends nothing.
            m_InUpdateScoreLevel.Clear();
            List<string> levelidlist = new List<string>();
            List<string> scorelist = new List<string>();
            foreach (var item in m_Levels)
            {
                if (item.Value.HadUpdate == 0 && item.Value.Score > 0 && item.Value.Score<GameUtility.MaxScore)
                {
                    levelidlist.Add(item.Key.ToString());
                    scorelist.Add(item.Value.Score.ToString());
                    m_InUpdateScoreLevel.Add(item.Key);
                }
            }
            if (levelidlist.Count > 0)
            {
                if (levelidlist.Count == 1)
                {
                    UpdateScoreCmd cmd = new UpdateScoreCmd();
                    cmd.UDID = UserDataManager.Instance.UserInfoData.UDID;
                    cmd.LevelId = levelidlist[0];
                    cmd.Score = scorelist[0];
                    cmd.Progress = UserDataManager.Instance.UserLevelData.CurrentLevelIndex;
                    cmd.TotalStar = GetALLStarCount();
                    NetworkManager.Instance.Send(cmd);
                }
                else
                {
                    UpdateLostScoreCmd cmd = new UpdateLostScoreCmd();
                    cmd.UDID = UserDataManager.Instance.UserInfoData.UDID;
                    cmd.LevelId = levelidlist;
                    cmd.Score = scorelist;
                    cmd.Progress = UserDataManager.Instance.UserLevelData.CurrentLevelIndex;
                    cmd.TotalStar = GetALLStarCount();
                    NetworkManager.Instance.Send(cmd);
                }
            }
        }

        //检查是否能看到传送门
        public bool CanShowEndPortal(MapLandData landdata)
        {
            // The portal is visible when the scene of the land's end level is within the scene
            // unlocked at the current unlock id; a null land or unlock entry gives false.
            bool cansee = false;
            UnLockLevelData ulndata = UnLockLevelDataManager.Instance.GetData(UnLockLevelId);
            if (ulndata != null && landdata != null)
            {
                LevelData leveldata = LevelDataManager.Instance.GetData(LevelDataManager.Instance.GetLevelIdByIndex(landdata.EndLevel));
                if (leveldata != null && leveldata.LevelScene <= ulndata.UnLockLevelScene)
                {
                    cansee = true;
                }
            }
            return cansee;
        }

        //检查是否能用地图传送门
        public bool CanUseEndPortal(MapLandData landdata)
        {
            // Looks at the next land, whose id is this one's plus one. It also needs
            // OpenLevelCount to be strictly greater than that land's first level index.
            bool canuse = false;
            UnLockLevelData ulndata = UnLockLevelDataManager.Instance.GetData(UnLockLevelId);
            MapLandData nextdata = MapLandDataManager.Instance.GetData(landdata.Id + 1);
            if (ulndata != null && nextdata != null)
            {
                LevelData leveldata = LevelDataManager.Instance.GetData(LevelDataManager.Instance.GetLevelIdByIndex(nextdata.FromLevel));
                if (leveldata != null && leveldata.LevelScene <= ulndata.UnLockLevelScene && GameConfigDataManager.Instance.OpenLevelCount>nextdata.FromLevel)
                {
                    canuse = true;
                }
            }
            return canuse;
        }
	}


    /// <summary>
    /// One level's best score and stars, plus a flag showing whether the score reached the server.
    /// </summary>
    public class LevelRecord : IUserData
    {
        public ObscuredInt ID = 0;
        public ObscuredInt Score = 0;
        public ObscuredInt Star = 0;
        public ObscuredInt HadUpdate = 0;   //分数是否向服务器更新 0 没有

        private static readonly ObscuredString IDKEY = "id";
        private static readonly ObscuredString SCOREKEY = "sc";
        private static readonly ObscuredString STARKEY = "sa";
        private static readonly ObscuredString UPDATEKEY = "up";
        /// <summary>
        /// Reports the score as progress.
        /// </summary>
        public int Progress
        {
            get { return Score; }
        }
        public bool ReadFromFile(JsonObject data)
        {
            ClearData();
            JsonUtility.TryGetInt(data, IDKEY, out ID);
            JsonUtility.TryGetInt(data, SCOREKEY, out Score);
            JsonUtility.TryGetInt(data, STARKEY, out Star);
            // A save without the key counts as already uploaded, so older records are not sent
            // again; new records start at 0.
            if (!JsonUtility.TryGetInt(data, UPDATEKEY, out HadUpdate))  //兼容以前没有这个标记的升级时
            {
                HadUpdate = 1;
            }
            return true;
        }

        public void WriteToFile(JsonObject data)
        {
            data.Add(IDKEY, ID);
            data.Add(SCOREKEY, Score);
            data.Add(STARKEY, Star);
            data.Add(UPDATEKEY, HadUpdate);
        }

        public void ClearData()
        {
            ID = 0;
            Score = 0;
            Star = 0;
            HadUpdate = 0;
        }

        public void SetDefaultValue()
        {
        }
    }
}
