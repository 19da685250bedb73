/*
 * Singleton table of character reward quests that builds views combining each row with the
 * player's claimed state from UserDataManager. GetAllRewardData keeps one row per QuestGroupIndex
 * and wraps it in a UserCharRewardData. IsAnyRewardCanGet checks whether any unclaimed row
 * currently evaluates to CanReward. Both methods walk m_DataList, which the inherited loader
 * fills, and call RefreshType to compute each wrapper's state.
 */
using Garvibex.UI;
using PelviRio;
using System;
using System.Collections.Generic;

namespace Garvibex
{
    public class CharRewardDataManager : GameDataBase<CharRewardData>
    {
        private CharRewardDataManager()
        { }

        private static CharRewardDataManager m_Instance = new CharRewardDataManager();

        public List<UserCharRewardData> GetAllRewardData()
        {
            List<UserCharRewardData> List = new List<UserCharRewardData>();

            Dictionary<int, UserCharRewardData> TempDic = new Dictionary<int, UserCharRewardData>();

            foreach (var Temp in m_DataList)
            {
                CharRewardData Data = (CharRewardData)Temp.Value;

                if (TempDic.ContainsKey(Data.QuestGroupIndex))
                {
                    UserCharRewardData TempList = TempDic[Data.QuestGroupIndex];

                    // The kept row depends on enumeration order. A lower unclaimed id replaces the
                    // candidate, and a higher id replaces a candidate that is already claimed.
                    // Example with ids 1, 2, 3 seen in that order and only 1 claimed: 1 starts as
                    // the candidate, 2 replaces it because 1 is claimed, and 3 stays out because 2
                    // is unclaimed, so 2 is kept.
                    if (Data.Id < TempList.Data.Id &&
                        !UserDataManager.Instance.UserCurrencyData.IsCharRewardHadGet(Data.Id))
                    {                        
                        TempList.Data = Data;
                    }
                    else if (Data.Id > TempList.Data.Id &&
                        UserDataManager.Instance.UserCurrencyData.IsCharRewardHadGet(TempList.Data.Id)) {
                        TempList.Data = Data;
                    }

                }
                else
                {
                    TempDic[Data.QuestGroupIndex] = new Garvibex.UI.UserCharRewardData(Data);
                }

            }

            foreach (var Temp in TempDic) {
                List.Add(Temp.Value);
                // RefreshType runs only after every group's final row is chosen, so each type
                // reflects the row that was kept.
                Temp.Value.RefreshType();
            }

            return List;
        }

        public Boolean IsAnyRewardCanGet()
        {
            Boolean IsHasOne = false;
            foreach (var Temp in m_DataList)
            {
                CharRewardData Data = (CharRewardData)Temp.Value;

                if (!UserDataManager.Instance.UserCurrencyData.IsCharRewardHadGet(Data.Id))
                {
                    
                    Garvibex.UI.UserCharRewardData UserData = new Garvibex.UI.UserCharRewardData(Data);

                    UserData.RefreshType();

                    if (UserData.Type == UIRewardType.CanReward)
                    {
                        IsHasOne = true;
                        break;
                    }

                }

            }

            return IsHasOne;
        }

        public static CharRewardDataManager Instance
        {
            get
            {
                return m_Instance;
            }
        }

    }
}
