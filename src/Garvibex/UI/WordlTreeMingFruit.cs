/*
 * Variant of the world tree fruit that tags itself MingFruit after base init. When collectable or
 * forced, it grants the seed's fruit reward, bumps the daily task and plant counters, removes the
 * plant at FruitIndex, refreshes the world tree marker and sends an analytics event. It returns
 * true only when the reward was granted.
 */
using UnityEngine;
using Garvibex.UI;
using PelviRio;

namespace Garvibex.UI
{
public class WordlTreeMingFruit : WorldTreeFruit
{
    public override void InitFruit(WorldTreePanel manager, WorldTreePlantData plantdata)
    {
        base.InitFruit(manager, plantdata);
        m_FruitType = FruitType.MingFruit;
    }

    public override bool GetReward(bool force = false)
    {
		bool canGetReward = false;

		if (CanGet || force)
        {
			GameUIManager.Instance.OpenGetRewardPanel(SeedData.FruitRewardItem);
			UserDataManager.Instance.AddItem(SeedData.FruitRewardItem);

            UserDataManager.Instance.UserInfoData.AddDailyTaskCount(DailyTaskType.GetMingFruit);
            UserDataManager.Instance.UserInfoData.AddMingFruitPlantTime();
            UserDataManager.Instance.UserInfoData.RemoveWorldTreePlant(FruitIndex);

			canGetReward = true;

			GameUIManager.Instance.RefreshNewMask(NewMaskType.WorldTree);

            GameAnalysisManager.Instance.SendWorldTreeGetFruitEvent(FruitItemData.Id, SeedData.FruitRewardItem);
		}
		return canGetReward;
    }
}
}
