/*
 * Shows a choice between two high-challenge levels: InitPanel loads both level records, fills the
 * two enemy views, the reward grid, the attempts counter and the sweep item count, then opens the
 * panel. Starting pays the first level's energy cost and picks one of the two levels at random. It
 * then flies an energy icon to the start button, highlights the chosen enemy and plays its attack,
 * and finally closes the panel and starts that level. Quick pass spends a sweep item and an
 * attempt and grants a random reward for a randomly picked level without fighting. m_CanStartTime,
 * recomputed by RefreshTime, is the gate the start, quick pass and buy-attempt paths check.
 * InitPanel must have loaded both levels first, because the handlers read m_Level1Data.
 */
using UnityEngine;
using UnityEngine.UI;
using PelviRio;
using System.Collections.Generic;
using DG;
using Garvibex.Battle;
using DG.Tweening;
using CodeStage.AntiCheat.ObscuredTypes;
using PelviRio.UI;


namespace Garvibex.UI
{
    public class HighLevelPanel : UIPanelBase
    {
        public UnityEngine.UI.Image  m_PanelBg;
        public Transform m_LevelPanelUI;
        public Text m_LevelTitle;
        public Text m_LevelCost;
        public EnemyObj m_Level1EnemyObj;
        public EnemyObj m_Level2EnemyObj;
        public UGUI_Gird m_DropGird;
        public Text m_HighLevelStartTime;
        public GameObject m_LeftArrow;
        public GameObject m_RightArrow;
        public Transform[] m_EnergyFlyPos;
        public Image m_EnergyImage;
        public Transform m_StartButtonEnergyImage;
        /// <summary>
        /// Duration handed to TweenUtility.DoEaseMove when the energy image travels through the
        /// m_EnergyFlyPos points.
        /// </summary>
        public float m_EnergyFlyTime = 0.5f;

        public GameObject m_SelectLevel1Anim;
        public GameObject m_SelectLevel2Anim;
        public ButtonAutoSize m_QuickPassButton;
        public RectTransform m_DropPanel;

        public UnityEngine.UI.Image  m_BuyTimeButton;
        public UnityEngine.UI.Image  m_BuyTimeButtonGray;
        /// <summary>
        /// X position of the attempts text while attempts are used up and a buy button (active or
        /// gray) is shown; the second value is used while attempts remain and both buttons are
        /// hidden.
        /// </summary>
        public float m_BuyTimeTextNormalPosX = 27.1f;
        public float m_BuyTimeTextNoAddButtonPosX = 43.1f;

        public Text m_SweepItemCount;
        public UnityEngine.UI.Image  m_ReplayButton;

        /// <summary>
        /// Remaining attempts: the configured total minus the attempts already used for the first
        /// level's pool. Zero or below means none are left.
        /// </summary>
        private int m_CanStartTime;
        private LevelData m_Level1Data;
        private LevelData m_Level2Data;

        /// <summary>
        /// Id of the level chosen by StartBattle, read later by the selection animation and by the
        /// level start.
        /// </summary>
        private int m_RandomLevel;

        private void Update()
        {
            // The arrows only follow the scroll edges while the grid is enabled; otherwise they
            // keep what RefershGird set.
            if(m_DropGird.enabled)
            {
                m_LeftArrow.SetActive(!m_DropGird.IsLeft);
                m_RightArrow.SetActive(!m_DropGird.IsRight);
            }
        }

        // 外部初始化
        public void InitPanel(List<int> levelId)
        {
            // Only a list of exactly two ids is handled; any other count leaves the panel
            // untouched and unopened. If either id has no data the panel is not shown, though the
            // cost text is still set when the first one exists.
            if (levelId.Count == 2)
            {
                LevelData dataone = LevelDataManager.Instance.GetData(levelId[0]);
                LevelData datatwo = LevelDataManager.Instance.GetData(levelId[1]);
                if (dataone != null && datatwo != null)
                {
                    // The flying energy icon stays hidden until a start triggers EnergyFly.
                    m_EnergyImage.enabled = false;

                    m_Level1Data = dataone;
                    m_Level2Data = datatwo;

                    // The title uses the level number of the first level only.
                    m_LevelTitle.text = string.Format(GameUtility.GetString(StringType.LevelPanel_Title), GameUtility.GetLevelByLevelId(dataone.Id));

                    m_Level1EnemyObj.Init(dataone);
                    m_Level2EnemyObj.Init(datatwo);

                    RefershGird();
                    RefreshTime();
                    RefreshSweepItem();

                    m_SelectLevel1Anim.SetActive(false);
                    m_SelectLevel2Anim.SetActive(false);

                    // Quick pass is enabled only when the first level has been passed; the second
                    // level is not checked.
                    if (UserDataManager.Instance.UserLevelData.IsLevelPass(m_Level1Data.Id))
                    {
                        m_QuickPassButton.SetDisable(false);
                    }
                    else
                    {
                        m_QuickPassButton.SetDisable(true);
                    }
                    ShowPanelDirect(UIPanelType.HighLevelPanel, false);
                }
                if (dataone != null)
                {
                    m_LevelCost.text = dataone.LevelCost.ToString();
                }
            }
        }

        protected override void DoSomethingAfterOpenAnim()
        {
            GameUIManager.Instance.LockScreen(false, true);
        }

        /// <summary>
        /// Rebuilds the drop grid from every reward listed for the first level's id. Validate runs
        /// once, after all items are added, and both arrows are shown whenever the grid is enabled
        /// until Update narrows them.
        /// </summary>
        private void RefershGird()
        {
            if (m_Level1Data != null && m_Level2Data != null)
            {
                List<UserItemData> list = HighLevelRewardDataManager.Instance.GetAllRewardByLevel(m_Level1Data.Id);
                m_DropGird.ClearData();
                for (int i = 0; i < list.Count; i++)
                {
                    PackageItemData data = new PackageItemData(list[i], OnItemClick, -1);
                    m_DropGird.AddData(data);
                }
                m_DropGird.Validate();

                m_LeftArrow.SetActive(m_DropGird.enabled);
                m_RightArrow.SetActive(m_DropGird.enabled);
            }
        }

        private void OnItemClick(EquipItemData data)
        {
            GameUIManager.Instance.OpenItemInfo(data);
        }

        /// <summary>
        /// Attempts are tracked per LevelPool of the first level. Example: total 5 with 5 used
        /// gives 0, so the text reads a red "0/5". The buy button is then active if fewer purchases
        /// than HighLevelCanBuyTime were made, and gray otherwise.
        /// </summary>
        private void RefreshTime()
        {
            int totleTime = GameConfigDataManager.Instance.HighLevelCanPlayTime;
            m_CanStartTime = totleTime - UserDataManager.Instance.UserInfoData.GetHighLevelStartTime(m_Level1Data.LevelPool);
            if (m_CanStartTime > 0)
            {
                m_HighLevelStartTime.text = string.Format("{0}/{1}", m_CanStartTime, totleTime);
            }
            else
            {
                // Unity rich-text color tag marks an exhausted counter in red.
                m_HighLevelStartTime.text = string.Format("<color=#FF3030>{0}</color>/{1}", m_CanStartTime, totleTime);
            }
            if(m_CanStartTime <= 0)
            {
                int hadbuytime = UserDataManager.Instance.UserInfoData.GetHighLevelBuyTime(m_Level1Data.LevelPool);
                int totlebuytime = GameConfigDataManager.Instance.HighLevelCanBuyTime;
                bool isplus = hadbuytime < totlebuytime;
                m_BuyTimeButton.enabled = isplus;
                m_BuyTimeButtonGray.enabled = !isplus;
                m_HighLevelStartTime.rectTransform.anchoredPosition = new Vector2(m_BuyTimeTextNormalPosX, 0);
            }
            else
            {
                m_BuyTimeButton.enabled = false;
                m_BuyTimeButtonGray.enabled = false;
                m_HighLevelStartTime.rectTransform.anchoredPosition = new Vector2(m_BuyTimeTextNoAddButtonPosX, 0);
            }
        }

        private void RefreshSweepItem()
        {
            m_SweepItemCount.text = UserDataManager.Instance.UserPackageData.GetItemCount(GameUtility.SweepItemId).ToString();
        }

        /// <summary>
        /// RefreshSweepItem is passed as the purchase callback so the count updates afterwards;
        /// nothing opens if the sweep item has no store entry.
        /// </summary>
        public void OnAddSweepButtonClick()
        {
            StoreItemData data = StoreItemDataManager.Instance.GetDataByItemId(GameUtility.SweepItemId);
            if(data != null)
            {
                GameUIManager.Instance.OpenBuyItemPanel(data, RefreshSweepItem);
            }
        }

        public override void OnExitButtonClick()
        {
            AudioManager.Instance.PlayButtonClick();
            ExitPanel();
        }

        public void OnQuickPassLevelClick()
        {
            AudioManager.Instance.PlayButtonClick();
           // All three conditions must hold. Otherwise the branches below report the first failing
           // one, checked in this order: attempts, level passed, sweep item count.
           if(m_CanStartTime > 0 && UserDataManager.Instance.UserLevelData.IsLevelPass(m_Level1Data.Id) && UserDataManager.Instance.UserPackageData.GetItemCount(GameUtility.SweepItemId) > 0)
            {
                // The item is used and the package saved before the level and reward are rolled.
                UserDataManager.Instance.UserPackageData.UseItem(GameUtility.SweepItemId);
                RefreshSweepItem();
                UserDataManager.Instance.WriterToFile(UserDataType.PackageData);

                // A result of 0 picks the first level and 1 the second.
                int selecthigh = MathUtility.GetIntRandom(2, 0);
                LevelData data = null;
                if (selecthigh == 0)
                {
                    data = m_Level1Data;
                }
                else if (selecthigh == 1)
                {
                    data = m_Level2Data;
                }
                if (data != null)
                {
                    UserDataManager.Instance.UserInfoData.AddDailyTaskCount(DailyTaskType.HighLevel);
                    // StartHighLevel on the chosen level's pool uses up an attempt; RefreshTime
                    // then recomputes m_CanStartTime and the buy buttons.
                    UserDataManager.Instance.UserInfoData.StartHighLevel(data.LevelPool);
                    UserDataManager.Instance.WriterToFile(UserDataType.CurrencyData);
                    RefreshTime();
                }
                // The reward comes from the chosen level's table. While the double-drop event is
                // open its count is doubled (3 becomes 6), and the flag is also passed to the
                // reward panel.
                UserItemData itemdata = HighLevelRewardDataManager.Instance.GetRandomOne(data.Id);
                bool isdouble = ActiveDataManager.Instance.IsActiveOpen(ActiveType.DoubleDrop);
                if (isdouble && itemdata != null)
                {
                    itemdata.Count *= 2;
                }
                UserDataManager.Instance.AddItem(itemdata);
                GameUIManager.Instance.OpenRandomRewardPanel(itemdata, GameUtility.GetString(StringType.HighLevel_RandomRewardText), isdouble);
                GameAnalysisManager.Instance.SendLevelSweepEvent(data.Id);
            }
           else if(m_CanStartTime <= 0)
            {
                GameUIManager.Instance.ShowMessage(StringType.HighLevelTimeNotEnough);
            }
           else if(!UserDataManager.Instance.UserLevelData.IsLevelPass(m_Level1Data.Id))
            {
                GameUIManager.Instance.ShowMessage(StringType.NeedPassLevel);
            }
           else if(UserDataManager.Instance.UserPackageData.GetItemCount(GameUtility.SweepItemId) <= 0)
            {
                GameUIManager.Instance.ShowMessage(StringType.HighLevel_NeedSweepItem);
            }
        }

        public void OnStartButtonClick()
        {
            AudioManager.Instance.PlayButtonClick();
            // The energy check uses the first level's cost and is skipped during unlimited-energy
            // time. With attempts left but too little energy, the energy panel opens with
            // BuyEnergyCallBack.
            if ((UserDataManager.Instance.UserCurrencyData.Energy >= m_Level1Data.LevelCost || UserDataManager.Instance.UserCurrencyData.IsInUnLimitEnergyTime()) && m_CanStartTime > 0)
            {
                StartBattle();
            }
            else if (m_CanStartTime <= 0)
            {
                GameUIManager.Instance.ShowMessage(StringType.HighLevelTimeNotEnough);
            }
            else  
            {
                GameUIManager.Instance.OnOpenEnergyPanel(BuyEnergyCallBack);
            }
        }

        /// <summary>
        /// Energy is deducted before the random pick, always at the first level's cost, whichever
        /// level is then chosen.
        /// </summary>
        private void StartBattle()
        {
            if (!UserDataManager.Instance.UserCurrencyData.IsInUnLimitEnergyTime())
            {
                UserDataManager.Instance.AddEnergy(-m_Level1Data.LevelCost, true);
            }

            int selecthigh = MathUtility.GetIntRandom(2, 0);
            LevelData data = null;
            if(selecthigh == 0)
            {
                data = m_Level1Data;
            }
            else if(selecthigh == 1)
            {
                data = m_Level2Data;
            }

            // The chosen id is kept in m_RandomLevel, because the level only starts after the fly
            // and attack animations.
            if(data != null)
            {
                m_RandomLevel = data.Id;
                EnergyFly();
            }
        }

        /// <summary>
        /// Re-checks energy and attempts after a purchase before starting; unlimited-energy time is
        /// not considered here.
        /// </summary>
        private void BuyEnergyCallBack()
        {
            if(UserDataManager.Instance.UserCurrencyData.Energy >= m_Level1Data.LevelCost && m_CanStartTime > 0)
            {
                StartBattle();
            }
        }

        public void OnBuyTimeButtonClick()
        {
            AudioManager.Instance.PlayButtonClick();
            // Does nothing while attempts remain. RefreshTime is passed as the callback so the
            // counter and buttons update after buying.
            if (m_CanStartTime <= 0)
            {
                int hadbuytime = UserDataManager.Instance.UserInfoData.GetHighLevelBuyTime(m_Level1Data.LevelPool);
                int totlebuytime = GameConfigDataManager.Instance.HighLevelCanBuyTime;
                if (hadbuytime < totlebuytime)
                {
                    GameUIManager.Instance.OpenBuyTimePanel(hadbuytime, totlebuytime, m_Level1Data.LevelPool, ThisPanel, RefreshTime);
                }
                else
                {
                    GameUIManager.Instance.ShowMessage(StringType.HighLevel_NoBuyTime);
                }
            }
        }

        /// <summary>
        /// The screen stays locked from here until RandomAnimEnd unlocks it; the tween ends in
        /// FlyEnd.
        /// </summary>
        private void EnergyFly()
        {
            GameUIManager.Instance.LockScreen(true, true);
            m_EnergyImage.enabled = true;
            TweenUtility.DoEaseMove(m_EnergyImage.transform, m_EnergyFlyPos, m_EnergyFlyTime, FlyEnd);
        }

        private void FlyEnd()
        {
            ParticleFactory.CreatParticle(40031, m_StartButtonEnergyImage);
            RandomAnim();
        }

        /// <summary>
        /// The first enemy is highlighted when its LevelDataId equals m_RandomLevel, otherwise the
        /// second. After a timer of 2 the chosen enemy attacks, and after its AtkTime the panel
        /// ends, so the total wait is 2 plus AtkTime.
        /// </summary>
        private void RandomAnim()
        {
            AudioManager.Instance.Play(AudioType.Audio_HighLevelRandom);
            bool level1showEnd = (m_Level1EnemyObj.LevelDataId == m_RandomLevel) ? true : false;
            m_SelectLevel1Anim.SetActive(level1showEnd);
            m_SelectLevel2Anim.SetActive(!level1showEnd);
            UnityTimer.Instance.StartTimer(2, () =>
            {
                EnemyObj obj = level1showEnd ? m_Level1EnemyObj : m_Level2EnemyObj;
                obj.Image.TriggerAction(CharActionType.Attack);
                UnityTimer.Instance.StartTimer(obj.AtkTime, () =>
                {
                    RandomAnimEnd();
                });
            });
        }

        /// <summary>
        /// Unlocks the screen, closes the panel and starts the level chosen in StartBattle.
        /// </summary>
        private void RandomAnimEnd()
        {
            GameUIManager.Instance.LockScreen(false, true);
            ExitPanel();
            GameUIManager.Instance.StartLevel(m_RandomLevel);
        }

        private void ExitPanel()
        {
            ClosePanelDirect();
        }

        /// <summary>
        /// The enemy views are destroyed only after the close animation; InitPanel initializes them
        /// again on the next open.
        /// </summary>
        protected override void DoSomethingAfterCloseAnim()
        {
            m_Level1EnemyObj.Destroy();
            m_Level2EnemyObj.Destroy();
        }

        public void OnClickReplayButton()
        {

        }
    }
}
