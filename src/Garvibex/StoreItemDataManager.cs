/*
 * Singleton table of store items that applies the current discount event whenever rows are read.
 * Both lookups ask ActiveDataManager for an active DisCount event and write the result into the
 * shared cached rows. Any code holding a row therefore sees the latest discount state.
 * GetPriceByItem builds on GetDataByItemId to return the price actually charged.
 */
using System.Collections.Generic;
using System.Text;

namespace Garvibex
{
    public class StoreItemDataManager : GameDataBase<StoreItemData>
    {
        private StoreItemDataManager() { }
        private static StoreItemDataManager m_Instance = new StoreItemDataManager();

        public List<StoreItemData> GetAllStoreItemData()
        {
            List<StoreItemData> back_data = new List<StoreItemData>();
            foreach (var pair in m_DataList)
            {
                StoreItemData itemData = (StoreItemData)pair.Value;
                // The event is queried once per row. A null result means no discount event, and
                // the row is marked undiscounted.
                ActiveData activeData = ActiveDataManager.Instance.GetActiveDataByType(ActiveType.DisCount, false);
                if (activeData != null)
                {
                    itemData.IsInDisCount = true;
                    // ActiveArg1 is applied as tenths of the price. For example, ActiveArg1 8 with
                    // Price 99 gives 99 × 0.8 = 79.2, which is truncated to 79.
                    itemData.DisCountPrice = (int)(itemData.Price * (activeData.ActiveArg1 * 0.1f));
                    // ActiveArg2 must be integer text, because int.Parse throws FormatException
                    // otherwise. The parsed number is then used as a string-table id.
                    itemData.RealDisCountStr = GameUtility.GetString(int.Parse(activeData.ActiveArg2));
                }
                else
                {
                    // Only the flag is cleared here. DisCountPrice keeps its last written value,
                    // which is why callers must check IsInDisCount first.
                    itemData.IsInDisCount = false;
                }
                back_data.Add(itemData);
            }
            return back_data;
        }

        public StoreItemData GetDataByItemId(int itemid)
        {
            StoreItemData back_data = null;
            foreach (var pair in m_DataList)
            {
                StoreItemData itemData = (StoreItemData)pair.Value;
                if (itemData.ItemId == itemid)
                {
                    ActiveData activeData = ActiveDataManager.Instance.GetActiveDataByType(ActiveType.DisCount, false);
                    if (activeData != null)
                    {
                        itemData.IsInDisCount = true;
                        itemData.DisCountPrice = (int)(itemData.Price * (activeData.ActiveArg1 * 0.1f));
                        itemData.RealDisCountStr = GameUtility.GetString(int.Parse(activeData.ActiveArg2));
                    }
                    else
                    {
                        itemData.IsInDisCount = false;
                    }
                    back_data = itemData;
                    break;
                }
            }
            return back_data;
        }

        public int GetPriceByItem(int itemid)
        {
            // Stays 0 when no row has this item id, so a result of 0 can also mean there was no
            // matching row.
            int price = 0;
            StoreItemData data = GetDataByItemId(itemid);
            if (data != null)
            {
                if (data.IsInDisCount)
                {
                    price = data.DisCountPrice;
                }
                else
                {
                    price = data.Price;
                }
            }
            return price;
        }

        public static StoreItemDataManager Instance
        {
            get
            {
                return m_Instance;
            }
        }
    }
}
