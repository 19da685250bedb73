/*
 * Singleton over the channel rows that turns a channel id string into the matching row's numeric
 * Id.
 */
using System.Collections.Generic;
namespace Garvibex {
    public class PRIDETOChannelDataManager : GameDataBase<PRIDETOChannelData>
    {
        private Dictionary<string, PRIDETOChannelData> m_ChannelData = new Dictionary<string, PRIDETOChannelData>();

        private PRIDETOChannelDataManager()
        {
        }

        private static PRIDETOChannelDataManager m_Instance = new PRIDETOChannelDataManager();

        /// <summary>
        /// Returns the row's numeric Id, not a name.
        /// </summary>
        public int GetChannelName(string channelid) {
            int cid = 0;
            // The index is built on the first call from the loaded rows. If it is called before
            // any rows exist, the index stays empty and is built on a later call. A duplicate
            // ChannelId makes Add throw.
            if (m_ChannelData.Count == 0)
            {
                foreach (KeyValuePair<int, CSVData> data in m_DataList)
                {
                    PRIDETOChannelData channel = (PRIDETOChannelData)data.Value;
                    m_ChannelData.Add(channel.ChannelId,channel);
                }
            }
            if (m_ChannelData.ContainsKey(channelid))
            {
                cid = m_ChannelData[channelid].Id;
            }

            // An unknown channel id gives 0. A null channelid throws in ContainsKey.
            return cid;
        }

        public static PRIDETOChannelDataManager Instance
        {
            get
            {
                return m_Instance;
            }
        }
    }
}
