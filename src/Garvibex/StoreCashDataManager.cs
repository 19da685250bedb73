/*
 * Singleton table of cash-store rows that also picks which rows the player sees. While the user's
 * HadRandomCashStore flag is false, GetALLDataTodayShow draws three picks from the configured
 * weights, saves them in the user's info data, sets the flag and writes that data to file. Every
 * call then reads the saved picks back, looks each one up as a row id and sets its remaining count
 * from the user's sales record.
 */
using System.Collections.Generic;

namespace Garvibex
{
    public class StoreCashDataManager : GameDataBase<StoreCashData>
    {
        private StoreCashDataManager() { }
        private static StoreCashDataManager m_Instance = new StoreCashDataManager();

        public List<StoreCashData> GetALLDataTodayShow()
        {
            List<StoreCashData> back_data = new List<StoreCashData>();
            Dictionary<int, int> saleDic = UserDataManager.Instance.UserInfoData.GetCashItemCanBuyCount();

            if (!UserDataManager.Instance.UserInfoData.HadRandomCashStore)
            {
                List<float> percentList = new List<float>(GameConfigDataManager.Instance.CashItemPercent);
                // A zero weight is put in front, so each configured weight sits one position later
                // than in CashItemPercent. The drawn values are then used directly as row ids by
                // GetData.
                percentList.Insert(0, 0f);

                List<int> randomList = MathUtility.GetMultiFloatPercentRandom(percentList, 3);

                UserDataManager.Instance.UserInfoData.SetCashStoreRandomItem(randomList);
                UserDataManager.Instance.UserInfoData.HadRandomCashStore = true;
                UserDataManager.Instance.WriterToFile(UserDataType.InfoData);
            }

            List<CodeStage.AntiCheat.ObscuredTypes.ObscuredInt> randomList1 = UserDataManager.Instance.UserInfoData.GetCashStoreRandomItem();
            for (int i = 0; i < randomList1.Count; ++i)
            {
                StoreCashData storeData = GetData((int)randomList1[i]);
                if (storeData != null)
                {
                    int blyCount = 0;
                    // Rows the player has never bought from have no entry, so the bought count
                    // stays 0. For example, a limit of 5 with 2 bought gives a CanBuyCount of 3.
                    if (saleDic.ContainsKey(storeData.Id))
                    {
                        blyCount = saleDic[storeData.Id];
                    }
                    // This writes into the shared cached row, so every holder of that row sees the
                    // new count.
                    storeData.CanBuyCount = storeData.CanBuyMaxCount - blyCount;
                    back_data.Add(storeData);
                }
            }
            return back_data;
        }

        /// <summary>
        /// Returns the key of the first row, in m_DataList order, whose ItemId matches. Returns 0
        /// when no row matches.
        /// </summary>
        public int GetCashDataIdByItemId(int itemid)
        {
            int id = 0;
            foreach (var pair in m_DataList)
            {
                StoreCashData data = (StoreCashData)pair.Value;
                if (data.ItemId == itemid)
                {
                    id = pair.Key;
                    break;
                }
            }
            return id;
        }

        public static StoreCashDataManager Instance
        {
            get
            {
                return m_Instance;
            }
        }
    }
}
