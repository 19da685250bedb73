/*
 * Singleton table of StarQuestData that builds, for each open level scene, the one star quest to
 * show. A scene counts as open when its StartLevel is below the configured open level count.
 * Within a scene, a lower-need quest with an unclaimed reward replaces the current one. A
 * higher-need quest replaces it only once the current quest's reward has been claimed. RefreshType
 * then runs on every result.
 */
using PelviRio;
using System.Collections.Generic;
using Garvibex.UI;
namespace Garvibex
{
    public class StarQuestDataManager : GameDataBase<StarQuestData>
    {

        private StarQuestDataManager() { }
        private static StarQuestDataManager m_Instance = new StarQuestDataManager();

        public Dictionary<LevelScene, UserStarQuestData> GetNowQuestData()
        {
        
            Dictionary<LevelScene, UserStarQuestData> ret_val = new Dictionary<LevelScene, UserStarQuestData>();

            foreach (var tmp in m_DataList)
            {
                StarQuestData tmpQuestData = tmp.Value as StarQuestData;

                LevelSceneData tmpSceneDate = LevelSceneDataManager.Instance.GetSceneData(tmpQuestData.LevelScene);
                if (tmpSceneDate.StartLevel < GameConfigDataManager.Instance.OpenLevelCount)
                {
                    //表示当前找到该类型等级
                    if (!ret_val.ContainsKey(tmpQuestData.LevelScene))
                    {
                        // The player's star count for the scene is read once, when the scene is
                        // first seen, and is kept whichever quest ends up chosen.
                        int tmpCount = UserDataManager.Instance.UserLevelData.GetLevelSceneStarCount(tmpQuestData.LevelScene);
                        ret_val[tmpQuestData.LevelScene] = new UserStarQuestData(tmpCount);
                        ret_val[tmpQuestData.LevelScene].Data = tmpQuestData;

                    }
                    else
                    {
                        UserStarQuestData tmpTmpQuestData = ret_val[tmpQuestData.LevelScene];
                        // Each row is compared with the quest chosen so far, and an equal
                        // NeedCount keeps the earlier one. Quests needing 10, 20 and 30, seen in
                        // that order with 10 claimed and 20 not, end on 20. 20 replaces 10 because
                        // 10 is claimed, and 30 does not replace 20 because 20 is unclaimed.
                        if (tmpQuestData.NeedCount < tmpTmpQuestData.Data.NeedCount)
                        {
                            if (!UserDataManager.Instance.UserCurrencyData.IsStarRewardHadGet(tmpQuestData.Id))
                            {
                                tmpTmpQuestData.Data = tmpQuestData;
                            }
                        }
                        else if (tmpQuestData.NeedCount > tmpTmpQuestData.Data.NeedCount)
                        {
                            if (UserDataManager.Instance.UserCurrencyData.IsStarRewardHadGet(tmpTmpQuestData.Data.Id))
                            {
                                tmpTmpQuestData.Data = tmpQuestData;
                            }
                        }
                    }
                }
            }

            //刷新状态
            foreach (var item in ret_val)
            {
                // Runs only after all rows are compared, so each scene's final Data is the one
                // refreshed.
                item.Value.RefreshType();
            }

            return ret_val;
        }


        public static StarQuestDataManager Instance
        {
            get
            {
                return m_Instance;
            }
        }
    }
}
