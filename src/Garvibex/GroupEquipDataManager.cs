/*
 * Holds the group equipment table, parsing each row into hero and battle-scene restrictions plus a
 * list of effect groups. GroupEquipData.ParseCSV reads the row's columns in order and passes each
 * effect string to the GroupEquipEffectData constructor. That constructor splits the string into a
 * required count and a list of EquipEffectData entries. IsUserCanTrigger and IsSceneCanTrigger
 * then check a hero or scene against the restrictions, where an empty list means no restriction.
 */
using UnityEngine;
using System;
using PelviRio;
using System.Collections.Generic;

namespace Garvibex
{
    public class GroupEquipDataManager : GameDataBase<GroupEquipData>
    {
        private GroupEquipDataManager()
        { }

        /// <summary>
        /// Created when the class is first used; the private constructor makes this the only
        /// instance.
        /// </summary>
        private static GroupEquipDataManager m_Instance = new GroupEquipDataManager();
        public static GroupEquipDataManager Instance
        {
            get
            {
                return m_Instance;
            }
        }
    }

    public class GroupEquipData:CSVData
    {
        private List<int> m_GroupUserLimit = new List<int>();                               //  组合激活的限制英雄
        private List<LevelScene> m_LevelSceneLimit = new List<LevelScene>();                        //  组合激活的限制战斗场景


        private List<GroupEquipEffectData> m_EffectData = new List<GroupEquipEffectData>(); 

        public GroupEquipData()
        {

        }

        public List<int> GroupUserLimit
        {
            get{return m_GroupUserLimit;}
        }

      

        public List<GroupEquipEffectData> EffectData
        {
            get { return m_EffectData; }
        }

        /// <summary>
        /// Column order is id, allowed hero ids, allowed scene ids cast to LevelScene, then a list
        /// of effect strings. Always returns true. An effect string that is not of the form
        /// count:effects still produces an entry, with NeedCount 0 and no effects.
        /// </summary>
        public override bool ParseCSV(string[] ItemData)
        {
            bool bRes = true;
            CSVUtility csv = new CSVUtility(ItemData);
            m_Id = csv.GetInt;
            m_GroupUserLimit = csv.GetIntList;
            List<int> levelscenelistId = csv.GetIntList;
            for (int i = 0; i < levelscenelistId.Count; i++)
            {
                m_LevelSceneLimit.Add((LevelScene)levelscenelistId[i]);
            }

            List<string> effectlist = csv.GetStringList;
            m_EffectData = new List<GroupEquipEffectData>();
            for (int i = 0; i < effectlist.Count; i++)
            {
                GroupEquipEffectData effectdata = new GroupEquipEffectData(effectlist[i]);
                m_EffectData.Add(effectdata);
            }

            return bRes;
        }

        /// <summary>
        /// True when the hero list is empty or contains UserId. Example: a limit of [3, 7] accepts
        /// 7 and rejects 5, while an empty limit accepts any id.
        /// </summary>
        public bool IsUserCanTrigger(int UserId)
        {
            bool bcantrigger = false;;
            if (m_GroupUserLimit.Count == 0 || m_GroupUserLimit.Contains(UserId))
            {
                bcantrigger = true;
            }

            return bcantrigger;
        }

        /// <summary>
        /// Same rule for scenes: an empty scene list allows every LevelScene.
        /// </summary>
        public bool IsSceneCanTrigger(LevelScene scene)
        {
            bool bcantrigger = false; ;
            if (m_LevelSceneLimit.Count == 0 || m_LevelSceneLimit.Contains(scene))
            {
                bcantrigger = true;
            }

            return bcantrigger;
        }
    }

    public class GroupEquipEffectData
    {
        private int m_NeedCount = 0 ;
        private List<EquipEffectData> m_Data = new List<EquipEffectData>();

        public GroupEquipEffectData()
        {

        }

        /// ///////////////////////////////////////////////////////////
        //  自己构建的 EffectString;
        //  分为两个部分：  : 前部分， # 后面一部分；   需在 :前部分分析出 NeedCount; 后面通过EquipmentDataManager来分析成 EquipEffectData 给 战斗通过Equipment来调用
        public GroupEquipEffectData(string effectStr)
        {
            try
            {
                // For input 2:8"5#1"10, NeedCount becomes 2 and the effect part splits into 8"5
                // and 1"10. The first splits on the double quote into fields 8 and 5 and becomes a
                // DecBattleLimitData; the second becomes a plain EquipEffectData. Anything other
                // than exactly one colon leaves NeedCount 0 and no effects.
                string[] sep = effectStr.Split(':');
                if (sep.Length == 2)
                {
                    m_NeedCount = int.Parse(sep[0]);
                    string[] aeffect = sep[1].Split('#');
                    for (int i = 0; i < aeffect.Length; i++)
                    {
                        // Skips empty pieces, such as those produced by a trailing or doubled '#'.
                        if (!string.IsNullOrEmpty(aeffect[i]))
                        {
                            string[] aequipeffect = aeffect[i].Split('"');
                            if (aequipeffect.Length > 0 && aequipeffect[0] =="8")
                            {
                                DecBattleLimitData effectdata = new DecBattleLimitData();
                                effectdata.ParseCSV(aequipeffect);
                                m_Data.Add(effectdata);
                            }
                            else
                            {
                                EquipEffectData effectdata = new EquipEffectData();
                                effectdata.ParseCSV(aequipeffect);
                                m_Data.Add(effectdata);
                            }

                         
                        }
                    }
                }
            
            }
            catch (Exception e)
            {
                // A parse error, such as a non-numeric count, is logged and swallowed. Effects
                // added before the error are kept.
                GameDebug.Log("Get GroupEquipEffectData Error!" + e.Message);
            }
        }

        public int NeedCount
        {
            get{ return m_NeedCount;}
        }

        public List<EquipEffectData> Data
        {
            get{return m_Data;}
        }
    }
}
