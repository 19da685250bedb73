/*
 * Parses a mate equipment effect row: the user ids that may trigger it, the level scenes that
 * allow it, and an EquipEffect built from a string column. IsUserCanTrigger and IsSceneCanTrigger
 * answer these two checks separately.
 */
using System;
using System.Collections.Generic;
using PelviRio;
namespace Garvibex
{
    public class MatesEquipData : CSVData
    {
        /// <summary>
        /// User ids allowed to trigger the effect. An empty list lets no user trigger it.
        /// </summary>
        List<int> m_MatesUserLimit = new List<int>();
        //第二个参数1，1表示真实世界关卡；2表示希腊罗马关卡；3表示埃及关卡；4表示BOSS战
        List<LevelScene> m_LevelSceneLimit = new List<LevelScene>();
        //触发特效
        EquipEffect m_EffectData = new EquipEffect();

        public MatesEquipData() { }

        public List<int> MatesUserLimit
        {
            get
            {
                return m_MatesUserLimit;
            }
        }



        public EquipEffect EffectData
        {
            get
            {
                return m_EffectData;
            }
        }

        #region override
        public override bool ParseCSV(string[] ItemData)
        {
            bool ret_val = true;
            CSVUtility csv_utility = new CSVUtility(ItemData);
            m_Id = csv_utility.GetInt;
            m_MatesUserLimit = csv_utility.GetIntList;

            // The second list holds scene numbers, which are cast one by one into LevelScene.
            List<int> tmpList = csv_utility.GetIntList;

            for (int i = 0; i < tmpList.Count; i++)
            {
                m_LevelSceneLimit.Add((LevelScene)tmpList[i]);
            }

            // The effect column goes to EquipEffect's string constructor, replacing the default
            // instance created with the field.
            m_EffectData = new EquipEffect(csv_utility.GetString);
            return ret_val;
        }

        /// <summary>
        /// 是否是允许触发的主角
        /// </summary>
        /// <param name="UserId"></param>
        /// <returns></returns>
        public bool IsUserCanTrigger(int UserId)
        {
            bool ret_val = false;
            if (m_MatesUserLimit.Contains(UserId))
            {
                ret_val = true;
            }
            return ret_val;
        }


        public bool IsSceneCanTrigger(LevelScene scene)
        {
            bool ret_val = false;
            // An empty scene list means no scene restriction. This is the opposite of the user
            // list, where empty allows nobody.
            if (m_LevelSceneLimit.Count == 0 || m_LevelSceneLimit.Contains(scene))
            {
                ret_val = true;
            }
            return ret_val;
        }

        #endregion
    }
}
