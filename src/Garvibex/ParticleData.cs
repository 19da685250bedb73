/*
 * Parses a particle row: an id, a particle name and a float run time, read in that column order.
 */
using PelviRio;
using UnityEngine;
namespace Garvibex
{
    /// <summary>
    /// id,剑意,Particle_132,2.0
    /// </summary>
    public class ParticleData : CSVData
    {
        string m_ParticleName;
        /// <summary>
        /// Float read from the column after the name; this code only stores it and fixes no unit.
        /// </summary>
        float m_RunTime;

        public ParticleData() { }

        public string ParticleName
        {
            get
            {
                return m_ParticleName;
            }
        }

        public float RunTime
        {
            get { return m_RunTime; }
        }

        #region override
        public override bool ParseCSV(string[] ItemData)
        {
            bool ret_val = true;
            CSVUtility csv_utility = new CSVUtility(ItemData);
            m_Id = csv_utility.GetInt;
            m_ParticleName = csv_utility.GetString;
            m_RunTime = csv_utility.GetFloat;

            return ret_val;

        }
        #endregion
    }
}
