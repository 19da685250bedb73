/*
 * One block effect row: elimination effect names with their time, and an explosion effect name
 * with its time. ParseCSV fills it from CSV, and CopyDataFrom lets BlockBuffData copy these values
 * into its own effect objects.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Garvibex
{
    public class BlockEffectData : CSVData
    {
        private string m_description;
        private List<string> m_eliNames;
        private float m_eliTime;
        private string m_expName;
        private float m_expTime;

        public BlockEffectData()
        {
            
        }       

        public List<string> EliNames
        {
            get { return m_eliNames; }
        }

        public float EliTime
        {
            get { return m_eliTime; }
        }

        public string ExplodeName
        {
            get { return m_expName; }
        }

        public float ExpTime
        {
            get { return m_expTime; }
        }
        
        /// <summary>
        /// Column order is id, description, elimination names, elimination time, explosion name,
        /// explosion time.
        /// </summary>
        public override bool ParseCSV(string[] ItemData)
        {
            bool ret = true;

            CSVUtility CSV = new CSVUtility(ItemData);
            m_Id = CSV.GetInt;

            m_description = CSV.GetString;
            m_eliNames = CSV.GetStringList;
            m_eliTime = CSV.GetFloat;
            m_expName = CSV.GetString;
            m_expTime = CSV.GetFloat;

            return ret;
        }

        /// <summary>
        /// 拷贝重生时数据
        /// </summary>
        public void CopyDataFrom(BlockEffectData data)
        {
            m_Id = data.Id;
            // The list reference is assigned, not cloned, so both objects share one list of names
            // afterwards. The description is not copied.
            m_eliNames = data.EliNames;
            m_eliTime = data.EliTime;
            m_expName = data.ExplodeName;
            m_expTime = data.ExpTime;
        }
    }
}
