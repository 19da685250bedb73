/*
 * Main world tree screen. It holds the seed grid, the numbered planting spots, the special fruit
 * slot, a seed detail card, a fruit info popup and a rotating character dialog. Picking a seed in
 * the grid highlights the spots, and clicking a spot consumes the seed and inserts a plant record.
 * Plant changes arrive through the RefreshWorldTreeFruit event, which redraws one slot or all of
 * them. Slot index 0 is the special fruit; spot index i + 1 maps to m_CanPlantPos[i].
 * m_CurrentSeed marks seed-selection mode and blocks the fruit popup.
 */
using PelviRio;
using PelviRio.UI;
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;

namespace Garvibex.UI
{
	public class WorldTreePanel : UIPanelBase
	{
        public List<WorldTreePlantPos> m_CanPlantPos = new List<WorldTreePlantPos>();

        public WorldTreeMingFruitPos m_MingFruit;

        public WorldTreeFruitInfo m_InfoPanel;

        public WorldTreeSeedInfo m_SeedInfo;

        public GameObject m_ExitButton;

        public DialogPanel m_Dialog;

        public UGUI_Gird m_SeedGird;

        /// <summary>
        /// The seed chosen for planting, or null when no seed is selected.
        /// </summary>
        ItemData m_CurrentSeed;

        public Image m_LeftArrow;

        public Image m_RightArrow;

        bool m_HadSeed;

        float m_DialogTimer = 0.0f;
        /// <summary>
        /// Seconds before the dialog reverts to the normal line; ChangeDiglog sets it to the stay
        /// time plus 10.
        /// </summary>
        float m_DialogChangeTime = 10.0f;

        PackageItem m_LastSelectItem;

		/// <summary>
		/// Subscribes in Awake and unsubscribes in OnDestroy, so the handlers stay attached while
		/// the panel is hidden.
		/// </summary>
		void Awake()
		{
			RegistEvent();
		}

		void OnDestroy()
		{
			UnRegistEvent();
		}

        void RegistEvent()
		{
			Singleton<EventSystem>.Instance.RefreshWorldTreeFruitHandler += RefreshWorldTreeFruit;
			Singleton<EventSystem>.Instance.RefreshSeedPackageHandler += RefreshSeedPackageHandler;
		}

		void UnRegistEvent()
		{
			if(Singleton<EventSystem>.Instance != null)
			{
				Singleton<EventSystem>.Instance.RefreshWorldTreeFruitHandler -= RefreshWorldTreeFruit;
				Singleton<EventSystem>.Instance.RefreshSeedPackageHandler -= RefreshSeedPackageHandler;
			}
		}

        /// <summary>
        /// With no argument, every slot is redrawn; otherwise only the slot at arg.index is.
        /// </summary>
        void RefreshWorldTreeFruit(object obj, RefreshWorldTreeFruitArg arg)
        {
            if(arg != null)
            {
                RefreshTree(arg.index);
            }
            else
            {
                RefreshTree();
            }
        }

        /// <summary>
        /// The grid is rebuilt, so any seed selection is cancelled first and the selected item is
        /// unmarked before its entry is cleared.
        /// </summary>
        private void RefreshSeedPackageHandler(object obj, EventArgs arg)
		{
			if(m_CurrentSeed != null)
            {
                CloseSeedInfo();
                m_CurrentSeed = null;

                HighLightCanPlantPos(false);
            }

            RefreshSeedPackage();
		}

        void Update()
        {
            if(m_SeedGird.enabled)
            {
                m_LeftArrow.enabled = !m_SeedGird.IsLeft;
                m_RightArrow.enabled = !m_SeedGird.IsRight;
            }

            // When the timer passes m_DialogChangeTime, OnCharClick shows the normal line and
            // resets the timer. A 30 s dialog therefore switches after 40 s, and the normal line
            // repeats every 20 s.
            m_DialogTimer += Time.deltaTime;

            if(m_DialogTimer > m_DialogChangeTime)
            {
                OnCharClick();
            }
        }

        public override void InitPanelWithOutArg()
        {
            m_Dialog.StopDialog();

            RefreshSeedPackage();
            RefreshTree();

            m_SeedInfo.ClosePanelDirect(true);
            m_InfoPanel.ClosePanelDirect(true);

		 	ShowPanelDirect(UIPanelType.WorldTreePanel, false);
        }

        protected override void DoSomethingAfterOpenAnim()
        {
            // The dialog is chosen only after the open animation ends, using the seed and fruit
            // state loaded in InitPanelWithOutArg.
            InitDialog();

            mAnimator.Play("RiverAnimation");
        }
        
        /// <summary>
        /// Seeds are sorted with SeedCompare and then padded through AddNullItemToGird. Pass false
        /// to keep the scroll position, as OnPlantFruit does after using a seed.
        /// </summary>
        void RefreshSeedPackage(bool ResetContentPos = true)
        {
            List<EquipItemData> seeds = Singleton<UserDataManager>.Instance.UserPackageData.GetItemInPackageByType(ItemType.Seed);

            m_SeedGird.ClearData(ResetContentPos);

            seeds.Sort(new SeedCompare());

            for(int i = 0; i < seeds.Count; i++)
            {
                m_SeedGird.AddData(new PackageItemData(seeds[i], OnItemClick));
            }

            // Read by InitDialog to choose the no-seed line.
            m_HadSeed = seeds.Count > 0;

            Singleton<GameUIManager>.Instance.AddNullItemToGird(m_SeedGird, 4);

            m_SeedGird.Validate();

            m_LeftArrow.enabled = !m_SeedGird.IsLeft;
            m_RightArrow.enabled = !m_SeedGird.IsRight;
        }

        /// <summary>
        /// Selecting a seed closes any open fruit popup and switches the spots to highlight mode.
        /// </summary>
        void OnItemClick(EquipItemData data)
        {
            m_SeedInfo.InitInfo(data.ItemData);
            m_CurrentSeed = data.ItemData;

            ShowSelectItem(data);

            HighLightCanPlantPos(true);

            m_InfoPanel.OnClosePanel();
        }

        void RefreshTree()
        {
            for(int i = 0; i < m_CanPlantPos.Count; i++)
            {
                // Spot indexes start at 1 because index 0 belongs to the special fruit.
                int index = i + 1;
                m_CanPlantPos[i].InitPlant(this, index);
            }

            InitMingFruit();
        }

        void RefreshTree(int index)
        {
            if(index == 0)
            {
                InitMingFruit();
            }
            else
            {
                int listindex = index - 1;

                // An index outside the spot list is ignored.
                if(listindex >= 0 && listindex < m_CanPlantPos.Count)
                {
                    m_CanPlantPos[listindex].InitPlant(this, index);
                }
            }
        }

        void InitMingFruit()
        {
            m_MingFruit.InitMingFruit(this);
        }

        void HighLightCanPlantPos(bool ishighlight)
        {
            // The exit button is hidden while spots are highlighted.
            m_ExitButton.SetActive(!ishighlight);

            for(int i = 0; i < m_CanPlantPos.Count; i++)
            {
                m_CanPlantPos[i].HighLighMode(ishighlight);
            }
        }

        /// <summary>
        /// The fruit popup opens only when no seed is selected.
        /// </summary>
        public void OnFruitClick(WorldTreeFruit fruit)
        {
            if(m_CurrentSeed == null)
            {
                m_InfoPanel.InitPanel(fruit);
            }
        }

        public void LvUpFruit(WorldTreeFruit fruit)
        {
            Singleton<GameUIManager>.Instance.OpenSeedLvUpPanel(fruit);
        }

        public void OnBackGroudClick()
        {
            if(m_CurrentSeed != null)
            {
                CloseSeedInfo();
                m_CurrentSeed = null;

                HighLightCanPlantPos(false);
            }

            m_InfoPanel.OnClosePanel();
        }

        /// <summary>
        /// If UseItem fails, nothing is planted, but the selection is still cleared. The package is
        /// written to file before the grid refresh. m_CurrentSeed is cleared last because the
        /// insert and the analytics both need its id.
        /// </summary>
        public void OnPlantFruit(int index)
        {
            if(m_CurrentSeed != null)
            {
                Singleton<AudioManager>.Instance.Play(AudioType.Audio_FruitPlant);
                HighLightCanPlantPos(false);

                if(Singleton<UserDataManager>.Instance.UserPackageData.UseItem(m_CurrentSeed.Id))
                {
                    Singleton<UserDataManager>.Instance.WriterToFile(UserDataType.PackageData);

                    RefreshSeedPackage(false);
                    Singleton<UserDataManager>.Instance.UserInfoData.InsertWorldTreePlant(index, m_CurrentSeed.Id);

                    Singleton<GameAnalysisManager>.Instance.SendWorldTreeUseSeedEvent(m_CurrentSeed.Id);
                }

                CloseSeedInfo();
                m_CurrentSeed = null;
            }
        }

        public void ShowRemoveAnim(int index)
        {
            int listindex = index - 1;

            if(listindex >= 0 && listindex < m_CanPlantPos.Count)
            {
                m_CanPlantPos[listindex].ShowRemoveAnim();

                // The removal animation starts first, and the plant record is deleted 0.1 s later.
                Singleton<UnityTimer>.Instance.StartTimer(0.1f, () => {
                    Singleton<UserDataManager>.Instance.UserInfoData.RemoveWorldTreePlant(index);
                });
            }
        }

        public override void OnExitButtonClick()
        {
            if(m_CurrentSeed != null)
            {
                CloseSeedInfo();
                m_CurrentSeed = null;

                HighLightCanPlantPos(false);
            }

            m_InfoPanel.OnClosePanel();

            ChangePanelDirect(UIPanelType.AdventurePanel, () =>
            {
                Singleton<GameUIManager>.Instance.OpenPanel<AdventurePanel>(UIPanelType.AdventurePanel);
            });
        }

        void ShowSelectItem(EquipItemData data)
        {
            for(int i = 0; i < m_SeedGird.Items.Count; i++)
            {
                PackageItem item = (PackageItem)m_SeedGird.Items[i];

                // Items are matched by reference against the clicked EquipItemData.
                if( item.Data.Data == data)
                {
                    SelectNewItem(item);
                    break;
                }
            }
        }

        /// <summary>
        /// Only one grid item is marked at a time; the previous one is unmarked first.
        /// </summary>
        void SelectNewItem(PackageItem item)
        {
            HideLastSelectItem();

            item.SelectItem(true);
            m_LastSelectItem = item;
        }

        void HideLastSelectItem()
        {
            if(m_LastSelectItem != null)
            {
                m_LastSelectItem.SelectItem(false);
                m_LastSelectItem = null;
            }
        }

        void CloseSeedInfo()
        {
            HideLastSelectItem();
            m_SeedInfo.ClosePanelDirect(true);
        }

        /// <summary>
        /// Priority: a ripe fruit comes first, then no seeds, then seeds with or without a free
        /// spot.
        /// </summary>
        private void InitDialog()
        {
            if(IsAnyFruitCanGet())
            {
                ChangeDiglog(DialogType.Tree_CanGetReward, 30);
            }
            else if(!m_HadSeed)
            {
                ChangeDiglog(DialogType.Tree_NoSeed, 30);
            }
            else if(m_HadSeed)
            {
                if(IsAnyPosCanPlant())
                {
                    ChangeDiglog(DialogType.Tree_HadSeedAndPlantPos, 30);
                }
                else
                {
                    ChangeDiglog(DialogType.Tree_HadSeedNoPlantPos, 30);
                }
            }
            else
            {
                ChangeDiglog(DialogType.Tree_Normal, 10);
            }
        }

        bool IsAnyFruitCanGet()
        {
            bool result = false;

            // The special fruit is checked first, then each spot's fruit until one is ripe.
            if(m_MingFruit.m_Fruit.CanGet)
            {
                result = true; 
            }
            else
            {
                for(int i = 0; i < m_CanPlantPos.Count; i++)
                {
                    if(m_CanPlantPos[i].m_Fruit.CanGet)
                    {
                        result = true;
                        break;
                    }
                }
            }

            return result;
        }

        bool IsAnyPosCanPlant()
        {
            bool result = false;

            for(int i = 0; i < m_CanPlantPos.Count; i++)
            {
                if(m_CanPlantPos[i].CanPlant())
                {
                    result = true;
                    break;
                }
            }

            return result;
        }

        /// <summary>
        /// The timer restarts, and the next automatic change comes 10 s after the stay time ends.
        /// </summary>
        void ChangeDiglog(DialogType type, float stayTime)
        {
            m_DialogTimer = 0;

            m_DialogChangeTime = stayTime + 10.0f;

            m_Dialog.ShowDialog(type, true, stayTime);
        }

        public void OnCharClick()
        {
            ChangeDiglog(DialogType.Tree_Normal, 10.0f);
        }
    }
}
