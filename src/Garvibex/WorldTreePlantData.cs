/*
 * Holds one planted world-tree slot: slot index, item id, plant start time and whether it can be
 * collected. It reads and writes four JSON keys. The time is kept as a timestamp string made by
 * TimeManager, so only that string goes to the save.
 */
using System;

using PelviRio;

using CodeStage.AntiCheat.ObscuredTypes;

namespace Garvibex
{
    public class WorldTreePlantData : IUserData
    {
        private static readonly ObscuredString INDEXKEY = "index";
        private static readonly ObscuredString ITEMIDKEY = "id";
        private static readonly ObscuredString STARTPLANTTIMEKEY = "time";
        private static readonly ObscuredString CANGETKEY = "can";
        private ObscuredInt m_Index = 0;
        private ObscuredInt m_ItemId = 0;
        private ObscuredString m_StartPlantTimeStamp = string.Empty;
        private ObscuredBool m_CanGet = false;
        public int Index
        {
            get
            {
                return m_Index;
            }
            set
            {
                m_Index = value;
            }
        }
        public int ItemId
        {
            get
            {
                return m_ItemId;
            }
            set
            {
                m_ItemId = value;
            }
        }
        public DateTime StartPlantTime
        {
            get
            {
                // Converts the stored string through TimeManager on every get; the setter stores
                // it back as a timestamp string.
                return TimeManager.Instance.GetTime(m_StartPlantTimeStamp);
            }
            set
            {
                m_StartPlantTimeStamp = TimeManager.Instance.GetTimeStamp(value, true);
            }
        }
        public bool CanGet
        {
            get
            {
                return m_CanGet;
            }
            set
            {
                m_CanGet = value;
            }
        }
        public int Progress
        {
            // Always 0.
            get { return 0; }
        }
        public bool ReadFromFile(SimpleJson.JsonObject data)
        {
            ClearData();
            // The checks stop at the first missing key and return false, so later fields keep the
            // defaults set by ClearData.
            return JsonUtility.TryGetInt(data, INDEXKEY, out m_Index)
                && JsonUtility.TryGetInt(data, ITEMIDKEY, out m_ItemId)
                && JsonUtility.TryGetString(data, STARTPLANTTIMEKEY, out m_StartPlantTimeStamp)
                && JsonUtility.TryGetBool(data, CANGETKEY, out m_CanGet);
        }

        public void WriteToFile(SimpleJson.JsonObject data)
        {
            data.Add(INDEXKEY, m_Index);
            data.Add(ITEMIDKEY, m_ItemId);
            data.Add(STARTPLANTTIMEKEY, m_StartPlantTimeStamp);
            data.Add(CANGETKEY, m_CanGet);
        }

        public void ClearData()
        {
            m_Index = 0;
            m_ItemId = 0;
            m_StartPlantTimeStamp = string.Empty;
            m_CanGet = false;
        }

        public void SetDefaultValue()
        {
        }
    }
}
