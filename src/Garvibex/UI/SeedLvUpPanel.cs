/*
 * Opens a seed evolution panel from either the package or a planted world tree fruit and shows the
 * current seed, the seed it turns into and the count held against the count needed. Both InitPanel
 * overloads set the source, the seed and the fruit, then RefreshPanel draws the panel. A click
 * spends the seeds, adds the new seed or replaces the planted one, writes the package data, fires
 * the package refresh events and closes the panel before the success callback runs.
 */
using UnityEngine;
using UnityEngine.UI;
using PelviRio;

namespace Garvibex.UI
{
    /// <summary>
    /// Evolves a seed into the seed its data names (SeedData.CompoundItemId): NeedCount seeds of a kind make one of
    /// the next. From the package it uses NeedCount seeds there and adds the new seed; from the world tree the planted
    /// seed counts as one, so it uses NeedCount - 1 from the package and the planted fruit becomes the new seed.
    /// </summary>
    public class SeedLvUpPanel : UIPanelBase
    {
        public WorldTreeLvUpInfo m_BeforeInfo;

        public WorldTreeLvUpInfo m_AfterInfo;

        public Text m_NeedCount;

        public GameObject m_LvUpButton;

        /// <summary>
        /// Chooses the cost rule in GetNeedCount and whether a click adds a seed to the package or
        /// replaces the plant in m_Fruit.
        /// </summary>
        SeedLvUpFromType m_FromType;

        ItemData m_SeedItem;

        /// <summary>
        /// Only set for the world tree source; it gives the plant index to replace and the
        /// animation to play.
        /// </summary>
        WorldTreeFruit m_Fruit;

        Callback m_SuccessCallBack;

        public void InitPanel(EquipItemData data, Callback successCallBack)
        {
            m_FromType = SeedLvUpFromType.Package;
            m_SeedItem = data.ItemData;
            m_Fruit = null;
            m_SuccessCallBack = successCallBack;

            RefreshPanel();
        }

        public void InitPanel(WorldTreeFruit fruit)
        {
            m_FromType = SeedLvUpFromType.WorldTree;
            m_SeedItem = fruit.FruitItemData;
            m_Fruit = fruit;
            m_SuccessCallBack = null;

            RefreshPanel();
        }

        void RefreshPanel()
        {
            ItemData nextSeed = GetNextSeed();

            // A seed with no evolution target stops here, so the panel is never shown for it.
            if(nextSeed == null)
            {
                GameDebug.LogError("seed can not level up: " + (m_SeedItem != null ? m_SeedItem.Id : 0));
                return;
            }

            m_BeforeInfo.InitInfo(m_SeedItem);
            m_AfterInfo.InitInfo(nextSeed);

            int had = Singleton<UserDataManager>.Instance.UserPackageData.GetItemCount(m_SeedItem.Id);
            int need = GetNeedCount();

            m_NeedCount.text = string.Format("{0}/{1}", had, need);
            // The button shows only when the count is met; for example, holding 2 with NeedCount 3
            // shows "2/3" with no button.
            m_LvUpButton.SetActive(had >= need);

            ShowPanelDirect(UIPanelType.SeedLvUpPanel, true);
        }

        ItemData GetNextSeed()
        {
            ItemData next = null;

            if(m_SeedItem != null && m_SeedItem.ItemType == ItemType.Seed && m_SeedItem.GetSeedData() != null)
            {
                next = ItemDataManager.Instance.GetData(m_SeedItem.GetSeedData().CompoundItemId);
            }

            return next;
        }

        /// <summary>
        /// Only called after GetNextSeed found a target, so GetSeedData is not null here.
        /// </summary>
        int GetNeedCount()
        {
            int need = m_SeedItem.GetSeedData().NeedCount;

            if(m_FromType == SeedLvUpFromType.WorldTree)
            {
                // The planted seed counts as one; for example, NeedCount 3 takes 2 from the
                // package, and NeedCount 1 or 0 takes none.
                need = Mathf.Max(need - 1, 0);
            }

            return need;
        }

        public void OnLvUpButtonClick()
        {
            Singleton<AudioManager>.Instance.PlayButtonClick();

            ItemData nextSeed = GetNextSeed();

            if(nextSeed == null)
            {
                return;
            }

            // A fruit that is ready to collect, or a missing fruit, is not evolved; the panel only
            // closes.
            if(m_FromType == SeedLvUpFromType.WorldTree && (m_Fruit == null || m_Fruit.CanGet))
            {
                ClosePanelDirect(true);
                return;
            }

            int need = GetNeedCount();

            // When need is 0, UseItem is skipped; when UseItem returns false, nothing further
            // happens and the panel stays open.
            if(need > 0 && !Singleton<UserDataManager>.Instance.UserPackageData.UseItem(m_SeedItem.Id, need))
            {
                GameDebug.Log("not enough seeds to level up: " + m_NeedCount.text);
                return;
            }

            if(m_FromType == SeedLvUpFromType.Package)
            {
                Singleton<UserDataManager>.Instance.UserPackageData.AddItem(nextSeed.Id, 1);
            }

            Singleton<UserDataManager>.Instance.WriterToFile(UserDataType.PackageData);

            // The world tree path adds no item: the planted fruit's index is rewritten to the new
            // seed.
            if(m_FromType == SeedLvUpFromType.WorldTree)
            {
                Singleton<UserDataManager>.Instance.UserInfoData.ReplaceWorldTreePlant(m_Fruit.FruitIndex, nextSeed.Id);
                m_Fruit.PlayLvUpAnim();
            }

            Singleton<AudioManager>.Instance.Play(AudioType.Audio_FruitLvUp);

            Singleton<EventSystem>.Instance.FireRefreshPackageItemEvent(this, null);
            Singleton<EventSystem>.Instance.FireRefreshSeedPackageEvent(this, null);

            // The callback and fruit are cleared before closing, so a later click or exit cannot
            // reuse them; the close callback from ClosePanelDirect runs before the success
            // callback.
            Callback callback = m_SuccessCallBack;
            m_SuccessCallBack = null;
            m_Fruit = null;

            ClosePanelDirect(true);

            if(callback != null)
            {
                callback();
            }
        }

        public override void OnExitButtonClick()
        {
            Singleton<AudioManager>.Instance.PlayButtonClick();

            // Leaving drops the success callback, so closing by exit never counts as an evolution.
            m_SuccessCallBack = null;
            m_Fruit = null;

            ClosePanelDirect(true);
        }
    }
}
