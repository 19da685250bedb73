/*
 * Shows one planted seed on the world tree and lets the player collect its reward once it has
 * grown. The owning panel calls InitFruit first; it caches the item and seed data that every later
 * refresh reads. Update rechecks growth about once a minute and toggles the reward marker. A click
 * either collects the reward or hands the fruit back to the panel. m_CanGet is the ripeness flag
 * that the slider, sprite, click handling and reward all depend on.
 */
using System;
using System.Collections.Generic;
using PelviRio;
using UnityEngine;
using UnityEngine.UI;


namespace Garvibex.UI
{
    public class WorldTreeFruit : MonoBehaviour
    {
        #region "Fields"

        public Image m_FruitImage;

        public GameObject m_RewardObj;

        public Slider m_TimeSlider;

        public List<Image> m_Star;

        public GameObject m_LvUpAnim;

        private WorldTreePanel m_Manager;

        private ItemData m_FruitItemData;

        private SeedData m_SeedData;

        private DateTime m_starttime;

        private bool m_CanGet;

        private float m_Timer;

        private int m_FruitIndex;

        protected FruitType m_FruitType;
        #endregion

        #region "Properties"
        public ItemData FruitItemData
        {
            get
            {
                return m_FruitItemData;
            }
        }

        public SeedData SeedData
        {
            get
            {
                return m_SeedData;
            }
        }

        public bool CanGet
        {
            get
            {
                return m_CanGet;
            }
        }

        public DateTime StartTime
        {
            get
            {
                return m_starttime;
            }
        }

        public int FruitIndex
        {
            get
            {
                return m_FruitIndex;
            }
        }

        public FruitType FruitType
        {
            get
            {
                return m_FruitType;
            }
        }
        #endregion

        /// <summary>
        /// Other methods use the manager, item and seed data cached here. An unknown or non-seed
        /// item id is logged, and its plant record is removed from user data instead of being
        /// shown. m_CanGet is set before RefreshImage so the sprite matches the fruit's ripeness.
        /// </summary>
        public virtual void InitFruit(WorldTreePanel manager, WorldTreePlantData plantdata) 
        {
            m_Manager = manager;

            m_FruitIndex = plantdata.Index;

            m_FruitItemData = ItemDataManager.Instance.GetData(plantdata.ItemId);

            if(m_FruitItemData != null && m_FruitItemData.ItemType == ItemType.Seed)
            {
                gameObject.SetActive(true);

                m_starttime = plantdata.StartPlantTime;

                m_SeedData = m_FruitItemData.GetSeedData();

                if(m_SeedData != null)
                {
                    RefreshStar(m_FruitItemData.ItemStar);
                }

                m_CanGet = plantdata.CanGet;

                if(plantdata.CanGet)
                {
                    GrowEnd();
                }
                else
                {
                    RefreshTime();
                }

                RefreshImage();

                m_FruitType = FruitType.NormalFruit;
            }
            else
            {
                GameDebug.LogError(string.Format("fruititem error! id:{0},index{1}",plantdata.ItemId, plantdata.Index));

                //如果出错把这个果实Remove掉
                Singleton<UserDataManager>.Instance.UserInfoData.RemoveWorldTreePlant(m_FruitIndex);
            }
        }


        /// <summary>
        /// Centres the row on zero with stars 20 units apart and enables only the first star
        /// images. For 3 stars, a = 1 and posx = -20, giving -20, 0 and 20. For 4 stars, posx = -40
        /// + 10 = -30, giving -30, -10, 10 and 30. Unused images are disabled but still positioned.
        /// </summary>
        void RefreshStar(int star)
        {
            int offset = 20;
            int a = star / 2;
            int posx = -(offset * a);

            if(star % 2 == 0)
            {
                posx += (int)(offset * 0.5f);
            }

            for(int i = 0; i < m_Star.Count; i++)
            {
                m_Star[i].enabled = i < star;

                m_Star[i].rectTransform.anchoredPosition = new Vector2(posx + i * offset, 0);
            }
        }

        public void HideFruit()
        {
            gameObject.SetActive(false);
        }

        void Update()
        {
            if(!CanGet)
            {
                m_Timer += Time.deltaTime;

                // Growth is rechecked only after more than 60 seconds have built up, so a fruit
                // can look unripe for up to a minute after its time is up.
                if(m_Timer > 60.0f)
                {
                    RefreshTime();

                    m_Timer = 0.0f;
                }
            }

            // The reward marker shows only for a ripe fruit, and it is hidden while the reward
            // panel is open.
            if(CanGet && !Singleton<GameUIManager>.Instance.IsRewardPanelShow())
            {
                m_RewardObj.SetActive(true);
            }
            else
            {
                m_RewardObj.SetActive(false);
            }
        }

        /// <summary>
        /// The negated TotalMinutes from GetLeftTime(start) is treated as the minutes grown so far,
        /// with partial minutes cut off by the int cast. For example, GrowTime 120 and t of -30
        /// minutes give lefttime 30, so the slider reads 30 / 120 = 0.25. When lefttime reaches
        /// 120, the fruit ripens through GrowEnd.
        /// </summary>
        protected void RefreshTime()
        {
            TimeSpan t = Singleton<TimeManager>.Instance.GetLeftTime(m_starttime);

            int growtime = m_SeedData.GrowTime;

            int lefttime = (int)(-t.TotalMinutes);

            if(lefttime >= growtime)
            {
                GrowEnd();
            }
            else
            {
                m_CanGet = false;
                m_TimeSlider.value = (float)lefttime / (float)growtime;
            }
        }

        public void GrowEnd()
        {
            m_CanGet = true;

            m_TimeSlider.value = 1.0f;

            RefreshImage();
        }

        /// <summary>
        /// Does the same as GrowEnd and also records the finish in user data through
        /// SetFruitGrowEnd. GrowEnd alone changes only this view's state.
        /// </summary>
        public void QuickGrowEnd()
        {
            m_CanGet = true;
            m_TimeSlider.value = 1.0f;

            Singleton<UserDataManager>.Instance.UserInfoData.SetFruitGrowEnd(m_FruitIndex);

            RefreshImage();
        }

        /// <summary>
        /// A ripe fruit shows the seed's FruitIcon, and a growing one shows the seed item's own
        /// icon.
        /// </summary>
        void RefreshImage()
        {
            if(CanGet)
            {
                m_FruitImage.sprite = SpriteUtility.GetSprite(m_SeedData.FruitIcon);
            }
            else
            {
                m_FruitImage.sprite = SpriteUtility.GetSprite(m_FruitItemData.ItemIcon);
            }
        }

        public void OnFruitClick()
        {
            if(CanGet)
            {
                GetReward();
            }
            else
            {
               m_Manager.OnFruitClick(this); 
            }
        }

        public void PlayLvUpAnim()
        {
            GameUtility.PlayGameObjectAnim(m_LvUpAnim, 2.0f);
        }

        /// <summary>
        /// Passing force skips the ripeness check. In order, this opens the reward panel, adds the
        /// reward item, raises the daily task count, removes the plant record by m_FruitIndex and
        /// sends analytics. When the fruit is not ripe and force is not set, it does nothing and
        /// returns false.
        /// </summary>
        public virtual bool GetReward(bool force = false)
        {
            bool success = false;
            if(CanGet || force)
            {
                Singleton<GameUIManager>.Instance.OpenGetRewardPanel(SeedData.FruitRewardItem, false);

                Singleton<UserDataManager>.Instance.AddItem(SeedData.FruitRewardItem);

                //成就系统：收获果实
                Singleton<UserDataManager>.Instance.UserInfoData.AddDailyTaskCount(DailyTaskType.GetMingFruit, false);

                Singleton<UserDataManager>.Instance.UserInfoData.RemoveWorldTreePlant(m_FruitIndex);

                success = true;

                Singleton<GameAnalysisManager>.Instance.SendWorldTreeGetFruitEvent(FruitItemData.Id, SeedData.FruitRewardItem);
            }
            return success;
        }
    }
}
