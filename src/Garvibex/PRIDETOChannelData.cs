/*
 * Reads one channel row from CSV and exposes its channel id and channel name for lookup.
 */
namespace Garvibex {
    public class PRIDETOChannelData : CSVData
    {
        /// <summary>
        /// Read from the CSV but has no getter.
        /// </summary>
        private string m_channelEnName;
        /// <summary>
        /// 渠道ID名
        /// </summary>
        private string m_ChannelId;
        /// <summary>
        /// 本地存储以及其他权限的名字
        /// </summary>
        private string m_ChannelName;

        public PRIDETOChannelData() { }

        public string ChannelId
        {
            get
            {
                return m_ChannelId;
            }
        }

        public string ChannelName
        {
            get
            {
                return m_ChannelName;
            }
        }

        public override bool ParseCSV(string[] ItemData)
        {
            bool result = true;

            CSVUtility utility = new CSVUtility(ItemData);
            // Columns are consumed in order: Id, English name, channel id, channel name. Changing
            // the order of these lines shifts which column fills which field.
            m_Id = utility.GetInt;
            m_channelEnName = utility.GetString;
            m_ChannelId = utility.GetString;
            m_ChannelName = utility.GetString;

            // Always returns true.
            return result;
        }
    }
}
