/*
 * Singleton table of MapLandData that maps a level number to the land covering it.
 */
using PelviRio;
using UnityEngine;
namespace Garvibex
{
    public class MapLandDataManager : GameDataBase<MapLandData>
    {
        private MapLandDataManager() { }
        private static MapLandDataManager m_Instance = new MapLandDataManager();

        public MapLandData GetDataByLevel(int level)
        {
            // Returns the first row in enumeration order whose EndLevel is at least level. Rows
            // ending at 10, 20 and 30 with level 15 give the second row. If none qualifies, the
            // first row is returned, and the result is null only for an empty table.
            MapLandData ret_data = null;
            foreach (var tmp in m_DataList)
            {
                MapLandData tmpData = tmp.Value as MapLandData;

                if (ret_data == null)
                {
                    ret_data = tmpData;
                }

                if (tmpData.EndLevel >= level)
                {
                    ret_data = tmpData;
                    break;
                }
            }
            return ret_data;
        }

        public static MapLandDataManager Instance
        {
            get
            {
                return m_Instance;
            }
        }
    }
}
