/*
 * Holds the hero level-up table and finds the row that teaches a given block type. ParseCSV reads
 * id, block type, cash cost, required level and a list of hour values, in that column order.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Garvibex
{
    public class HeroLvUpDataManager : GameDataBase<HeroLvUpData>
    {
        private HeroLvUpDataManager()
        { }

        private static HeroLvUpDataManager m_Instance = new HeroLvUpDataManager();
       
        /// <summary>
        /// Scans all rows linearly and returns the first whose LearnBlockType equals type, or null
        /// if none does. If two rows share a block type, which one is returned depends on
        /// m_DataList's iteration order.
        /// </summary>
        public HeroLvUpData GetDataByBlockType(BlockType type)
        {
            HeroLvUpData data = null;
            foreach (var kv in m_DataList)
            {
                HeroLvUpData findData = (HeroLvUpData)kv.Value;
                if (findData.LearnBlockType == type)
                {
                    data = findData;
                    break;
                }
            }

            return data;
        }


        public static HeroLvUpDataManager Instance
        {
            get
            {
                return m_Instance;
            }
        }
    }

    public class HeroLvUpData : CSVData
    {
        private BlockType m_LearnBlockType;
        private int m_NeedCash;
        private int m_NeedLevel;
        /// <summary>
        /// Stays null until ParseCSV runs.
        /// </summary>
        private List<float> m_NeedHour;


        public HeroLvUpData()
        {

        }

        public BlockType LearnBlockType
        {
            get{return m_LearnBlockType;}
        }

        public int NeedCash
        {
            get{return m_NeedCash;}
        }

        public int NeedLevel
        {
            get { return m_NeedLevel; }
        }

        public List<float> NeedHour
        {
            get { return m_NeedHour; }
        }

    

        public override bool ParseCSV(string[] ItemData)
        {
            bool bRes = true;
            CSVUtility csv = new CSVUtility(ItemData);
            m_Id = csv.GetInt;
            m_LearnBlockType = (BlockType)csv.GetInt;
            m_NeedCash = csv.GetInt;
            m_NeedLevel = csv.GetInt;
            m_NeedHour = csv.GetFloatList;
            return bRes;
        }
    }
}
