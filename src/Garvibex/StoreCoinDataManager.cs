/*
 * Singleton table of coin-store rows with two lookups: a search by product name and a fetch of the
 * first three rows.
 */
namespace Garvibex
{
    public class StoreCoinDataManager : GameDataBase<StoreCoinData>
    {
        private StoreCoinDataManager() { }
        private static StoreCoinDataManager m_Instance = new StoreCoinDataManager();

        /// <summary>
        /// Scans linearly using ordinal string equality. Returns the first match in m_DataList
        /// order, or null if no row has that product name.
        /// </summary>
        public StoreCoinData GetDataByProductName(string productName)
        {
            StoreCoinData back_data = null;
            foreach (var pair in m_DataList)
            {
                StoreCoinData data = (StoreCoinData)pair.Value;
                if (data.ProductName == productName)
                {
                    back_data = data;
                    break;
                }
            }
            return back_data;
        }

        public System.Collections.Generic.List<StoreCoinData> GetFirstThreeData()
        {
            System.Collections.Generic.List<StoreCoinData> back_list = new System.Collections.Generic.List<StoreCoinData>();
            foreach (var pair in m_DataList)
            {
                back_list.Add((StoreCoinData)pair.Value);
                // The check runs after each add, so the list never holds more than three rows. It
                // holds fewer when the table is shorter.
                if (back_list.Count >= 3)
                    break;
            }
            return back_list;
        }

        public static StoreCoinDataManager Instance
        {
            get
            {
                return m_Instance;
            }
        }
    }
}
