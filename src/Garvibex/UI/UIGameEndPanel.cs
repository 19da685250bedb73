/*
 * Runs the end-of-level result screen. ShowGameEnd fills the labels. On success it computes the
 * stars, saves the level record and grants energy; on failure it counts the loss. It then opens
 * the panel with the screen locked. When the open animation ends, ShowAnimEnd allows dragging and
 * starts StarAnim. The last star's effect, or having no stars, leads to CheckAfterStarAnim, which
 * unlocks the screen and chains the random reward, the random boss offer and the first-level
 * reward. m_CurrentArg, m_ShowStar and m_RandomBossLevelId carry state between these steps.
 */
using PelviRio;
using DG.Tweening;
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

namespace Garvibex.UI
{
    public class UIGameEndPanel : UIPanelBase, IDragPanel
    {
        /// <summary>
        /// Each earned star begins this far above its rest position, at m_StarStartScale, then
        /// tweens to offset 0 and scale 1 over m_StarFallTime.
        /// </summary>
        public float m_StarStartPosY = 50;
        public float m_StarStartScale = 1.4f;
        public float m_StarFallTime = 0.5f;
        /// <summary>
        /// Star i starts i times this value after StarAnim runs, so with the defaults star 0 lands
        /// at 0.5s, star 1 at 0.8s and star 2 at 1.1s.
        /// </summary>
        public float m_StarOffsetTime = 0.3f;

        /// <summary>
        /// Delay between the end of the open animation and the start of StarAnim.
        /// </summary>
        public float m_StarAnimWaitTime = 0.2f;

        public Text m_LevelLabel;
        public Text m_LevelType;
        public Text m_ScoreLable;
        public Text m_GoldLabel;
        public Text m_HealLabel;

        public DragPanel m_DragPanel;
        public Transform m_DragGroup;
        public RankPanel m_RankPanle;

        public GameObject m_DoubleDropTip;

        public SharedRewardButton m_SharedRewardButton;

        public Image m_ReplayButton;

        public List<Image> m_stars;
        public List<GameObject> m_StarFx;

        public GameObject m_SuccessPanel;
        public GameObject m_FailPanel;

        public Image m_BG;

        /// <summary>
        /// Set from the argument on success; CheckRomdomBoss offers this level when the value is
        /// nonzero.
        /// </summary>
        private int m_RandomBossLevelId = 0;

        /// <summary>
        /// Gates OnDrag and OnDragEnd. ShowGameEnd clears it and ShowAnimEnd sets it, so the result
        /// sheet cannot be dragged while the panel is opening.
        /// </summary>
        private bool m_CanDarg = false;

        /// <summary>
        /// Stars earned this round, 0 on failure; StarAnim animates exactly this many.
        /// </summary>
        private int m_ShowStar = 0;

        /// <summary>
        /// Kept for the later callbacks that need the level data and reward: the end of the star
        /// animation, the retry and the energy purchase.
        /// </summary>
        private ShowGameEndArg m_CurrentArg;

        void OnDestroy()
        {
            UnRegisterEvent();
        }

        void RegisterEvent()
        {
            Singleton<EventSystem>.Instance.ResetGameBattleHandler += ResetGame;
        }

        void UnRegisterEvent()
        {
            if (Singleton<EventSystem>.Instance != null)
            {
                Singleton<EventSystem>.Instance.ResetGameBattleHandler -= ResetGame;
            }
        }

        // 初始化畫面
        public void InitPanel(ShowGameEndArg arg, Texture2D bgtex)
        {
            // Registers the reset handler that lets ResetGame close this panel; OnDestroy removes
            // it again.
            RegisterEvent();

            m_DragPanel.Init(this);

            ShowGameEnd(arg);

            RefreshBG(bgtex);
        }

        /// <summary>
        /// Runs when a battle reset event fires, including the one this panel fires on retry. Only
        /// a shown panel stops its coroutines and closes without animation.
        /// </summary>
        void ResetGame(object obj, EventArgs arg)
        {
            if (m_IsPanelShow)
            {
                StopAllCoroutines();
                ClosePanelDirect(true);
            }
        }


        // 顯示關卡結束畫面
        public void ShowGameEnd(ShowGameEndArg arg)
        {
            // 顯示遮罩
            Singleton<GameUIManager>.Instance.LockScreen(true);
            // XXX關
            m_LevelLabel.text = string.Format(GameUtility.GetString(StringType.LevelPanel_Title), GameUtility.GetLevelByLevelId(arg.data.Id));
            // Stored before the outcome branches so that callbacks running after this method see
            // the current round.
            m_CurrentArg = arg;
            // 區分高低關
            if (arg.data.LevelType == LevelType.High)
            {
                // 高級
                m_LevelType.text = GameUtility.GetString(185056);
            }
            else
            {
                // 普通
                m_LevelType.text = GameUtility.GetString(185063);
            }
            // 过关 / 失败
            if (arg.type == GameEndType.Success)
            {
                // 音樂
                Singleton<AudioManager>.Instance.Play(AudioType.Audio_BattleSuccess);
                m_RandomBossLevelId = arg.RandomBossLevelId;
                // 過關開啟
                m_SuccessPanel.SetActive(true);
                // 失敗關閉
                m_FailPanel.SetActive(false);
                // 設置得分
                m_ScoreLable.text = arg.totalScore.ToString();
                // 設置得到金幣數
                m_GoldLabel.text = arg.CashCount.ToString();
                // GetStar also hides every star image, which lets StarAnim reveal them one by one.
                m_ShowStar = GetStar(arg);
                // 過關前的星數
                int oldstar = Singleton<UserDataManager>.Instance.UserLevelData.GetStarByLevelId(arg.data.Id);
                // 更新用戶得分記錄
                int newstar = Singleton<UserDataManager>.Instance.UserLevelData.SetAndSaveLevelRecord(arg.data.Id, arg.totalScore, m_ShowStar);
                // 設置得到體力數
                int getEnergy = newstar * 2;
                // The energy reward is twice the value returned by SetAndSaveLevelRecord, minus
                // one when the level had no stars before, then doubled on high levels. Example: a
                // return of 3 on a first clear gives 6 - 1 = 5, or 10 on a high level. A return of
                // 2 on a level that already had stars gives 4, or 8 on a high level. A return of 0
                // stays 0, because the subtraction needs a positive amount.
                if (oldstar == 0 && getEnergy > 0)
                    getEnergy -= 1;
                // 高級
                if (arg.data.LevelType == LevelType.High)
                {
                    getEnergy *= 2;
                }
                // 顯示得到體力數
                m_HealLabel.text = getEnergy.ToString();
                // 等待固定幀數
                Singleton<UnityTimer>.Instance.WaitForFrame(1, () =>
                {
                    // 給用戶添加體力
                    Singleton<UserDataManager>.Instance.AddEnergy(getEnergy, true);
                });

                List<UserItemData> itemlist = new List<UserItemData>();
                // 金幣
                itemlist.Add(new UserItemData(GameUtility.CashItemId, arg.CashCount));
                // 體力
                itemlist.Add(new UserItemData(GameUtility.EnergyItemId, getEnergy));
                if (arg.RandomReward != null)
                {
                    itemlist.Add(arg.RandomReward);
                }

                // 分析系統
                Singleton<GameAnalysisManager>.Instance.SendFirstFinishLevel(m_ShowStar);
            }
            else if (arg.type == GameEndType.Fail)
            {
                // 音樂
                Singleton<AudioManager>.Instance.Play(AudioType.Audio_BattleFail);
                // 失敗次數
                Singleton<UserDataManager>.Instance.UserInfoData.LevelFailMax += 1;

                // 过关關閉
                m_SuccessPanel.SetActive(false);
                // 失敗開啟
                m_FailPanel.SetActive(true);
                // A failure shows no stars, so StarAnim goes straight to CheckAfterStarAnim.
                m_ShowStar = 0;
                // 分析系統
                Singleton<GameAnalysisManager>.Instance.SendFirstFaillLevel();
            }
            // Sent for both outcomes, after m_ShowStar has been settled.
            Singleton<GameAnalysisManager>.Instance.SendLevelEndStateEvent(arg.type, arg.totalScore, m_ShowStar, arg.RandomReward);
            //分享獎勵
            m_SharedRewardButton.Init();
            // 等待固定幀數
            Singleton<UnityTimer>.Instance.WaitForFrame(2, () =>
            {
                // The rank panel is filled two frames out, one frame later than the energy grant
                // scheduled on success.
                m_RankPanle.InitPanel(arg.data.Id);
            });

            // Dragging stays off until ShowAnimEnd enables it after the open animation.
            m_CanDarg = false;
            // 顯示panel
            ShowPanelDirect(UIPanelType.GameEndPanel);
        }

        /// <summary>
        /// Returns 0 to 3, checking the highest threshold first. Example: with Star1Score 1000,
        /// Star2Score 2000 and Star3Score 3000, a score of 2500 gives 2 and a score under 1000
        /// gives 0. As a side effect it hides every star image, which ShowGameEnd relies on before
        /// StarAnim.
        /// </summary>
        public int GetStar(ShowGameEndArg arg)
        {
            int star = 0;
            for (int i = 0; i < m_stars.Count; i++)
            {
                m_stars[i].enabled = false;
            }

            // 3顆星
            if (arg.totalScore >= arg.data.Star3Score)
            {
                star = 3;
            }
            // 2顆星
            else if (arg.totalScore >= arg.data.Star2Score)
            {
                star = 2;
            }
            // 1顆星
            else if (arg.totalScore >= arg.data.Star1Score)
            {
                star = 1;
            }
            return star;
        }

        /// <summary>
        /// Once the panel has opened, starts the star sequence and sets GameManager.IsGameEnd.
        /// </summary>
        protected override void DoSomethingAfterOpenAnim()
        {
            ShowAnimEnd();
            Singleton<GameManager>.Instance.IsGameEnd = true;
        }

        /// <summary>
        /// Hides all star effects, then schedules each earned star on its own delay. When stars
        /// exist, the last star's effect callback is the only path to CheckAfterStarAnim, so
        /// m_stars and m_StarFx need at least m_ShowStar entries.
        /// </summary>
        void StarAnim()
        {
            for (int i = 0; i < m_StarFx.Count; i++)
            {
                m_StarFx[i].SetActive(false);
            }

            if (m_ShowStar > 0)
            {
                for (int i = 0; i < m_ShowStar; i++)
                {
                    bool lastone = i == (m_ShowStar - 1);
                    // The index and the image are copied into locals because the tween callbacks
                    // run after the loop has moved on.
                    int tempi = i;
                    Image Star = m_stars[i];
                    // The sound and the image reveal fire when this star's delay elapses, the same
                    // moment its tweens begin.
                    Singleton<UnityTimer>.Instance.StartTimer(this, i * m_StarOffsetTime, () =>
                    {
                        Singleton<AudioManager>.Instance.Play(AudioType.Audio_GetStar);
                        Star.enabled = true;
                    });
                    // Sets the start state: raised, enlarged and half transparent. The three
                    // tweens below share m_StarFallTime and the same delay, so they finish
                    // together.
                    Star.rectTransform.anchoredPosition = new Vector2(0, m_StarStartPosY);
                    Star.color = new Color(1, 1, 1, 0.5f);
                    Star.rectTransform.localScale = new Vector3(m_StarStartScale, m_StarStartScale, m_StarStartScale);

                    Star.rectTransform.DOScale(1, m_StarFallTime).SetEase(Ease.OutCubic).SetDelay(m_StarOffsetTime * i);
                    Star.DOFade(1, m_StarFallTime).SetEase(Ease.OutCubic).SetDelay(m_StarOffsetTime * i);
                    Star.rectTransform.DOAnchorPos(new Vector2(0, 0), m_StarFallTime).SetEase(Ease.OutCubic).SetDelay(m_StarOffsetTime * i).OnComplete(() =>
                    {
                        m_StarFx[tempi].SetActive(true);
                        // The burst effect stays for 0.8s. With the defaults, the third star hands
                        // off at 1.1s + 0.8s = 1.9s after StarAnim starts.
                        Singleton<UnityTimer>.Instance.StartTimer(this, 0.8f, () =>
                         {
                             m_StarFx[tempi].SetActive(false);

                             if (lastone)
                             {
                                 CheckAfterStarAnim();
                             }
                         });
                    });
                }
            }
            else
            {
                CheckAfterStarAnim();
            }
        }

        /// <summary>
        /// Releases the screen lock taken in ShowGameEnd. A random reward opens its panel first and
        /// reaches CheckRomdomBoss through RandomRewardEnd; without one, the boss offer is checked
        /// at once.
        /// </summary>
        void CheckAfterStarAnim()
        {
            Singleton<GameUIManager>.Instance.LockScreen(false);

            if (m_CurrentArg.RandomReward != null)
            {
                Singleton<GameUIManager>.Instance.OpenRandomRewardPanel(m_CurrentArg.RandomReward, GameUtility.GetString(StringType.HighLevel_RandomRewardText),
                    m_CurrentArg.isDoubleDrop, RandomRewardEnd);
            }
            else
            {
                CheckRomdomBoss();
            }

            // The level 1 pass reward is granted once per user on success. The flag is set and
            // saved before the items are added, and nothing happens when the config returns null.
            if (GameUtility.GetLevelByLevelId(m_CurrentArg.data.Id) == 1 && !Singleton<UserDataManager>.Instance.UserInfoData.HadGetPassLevel1Reward && m_CurrentArg.type == GameEndType.Success)
            {
                List<UserItemData> llist = GameConfigDataManager.Instance.GetPassLevelReward();
                if (llist != null)
                {
                    Singleton<UserDataManager>.Instance.UserInfoData.HadGetPassLevel1Reward = true;
                    Singleton<UserDataManager>.Instance.WriterToFile(UserDataType.InfoData);

                    Singleton<UserDataManager>.Instance.AddItem(llist);
                    Singleton<GameUIManager>.Instance.OpenRandomRewardPanel(llist, GameUtility.GetString(StringType.Level0_RewardName), false);
                }
            }


            // Uploads user data after the rewards above have been applied.
            Singleton<UserDataManager>.Instance.UploadAll(true, false);
        }

        /// <summary>
        /// Dragging is allowed as soon as the panel is open, while the stars start only after
        /// m_StarAnimWaitTime.
        /// </summary>
        void ShowAnimEnd()
        {
            m_CanDarg = true;
            Singleton<UnityTimer>.Instance.StartTimer(this, m_StarAnimWaitTime, () =>
            {
                StarAnim();
            });
        }

        public void OnClick()
        {
        }

        /// <summary>
        /// Moves the result group by the vertical delta only when the new height stays strictly
        /// between 0 and 324. Example: at y 300, a delta of 30 would reach 330 and is ignored,
        /// while a delta of 20 moves the group to 320.
        /// </summary>
        public void OnDrag(Vector2 delta)
        {
            if (m_CanDarg)
            {
                float y = m_DragGroup.localPosition.y + delta.y;
                if (y < 324 && y > 0)
                {
                    m_DragGroup.localPosition = m_DragGroup.localPosition + new Vector3(0, delta.y, 0);
                }
            }

        }

        /// <summary>
        /// Over 0.2s, snaps the group up to 324 if the last delta pointed up, otherwise back down
        /// to 0.
        /// </summary>
        public void OnDragEnd(Vector2 delta)
        {
            if (m_CanDarg)
            {
                if (delta.y > 0)
                {
                    m_DragGroup.DOLocalMoveY(324, 0.2f);
                }
                else if (delta.y <= 0)
                {
                    m_DragGroup.DOLocalMoveY(0, 0.2f);
                }
            }
        }

        #region LevelEndUI

        /// <summary>
        /// 退回新手村
        /// </summary>
        public override void OnExitButtonClick()
        {
            Singleton<AudioManager>.Instance.PlayButtonClick();
            // Pending UnityTimer callbacks are stopped before the world level loads.
            Singleton<UnityTimer>.Instance.StopALL();
            LevelManager.Instance.LoadLevel(Level.World);
        }

        /// <summary>
        /// 開啟新關卡
        /// </summary>
        public void NextButtonClick()
        {
            Singleton<AudioManager>.Instance.PlayButtonClick();
            // Behaves like the exit button, but sets GameManager.OpenNextLevel before loading.
            Singleton<GameManager>.Instance.OpenNextLevel = true;
            Singleton<UnityTimer>.Instance.StopALL();
            LevelManager.Instance.LoadLevel(Level.World);
        }

        /// <summary>
        /// 重置遊戲
        /// </summary>
        public void OnResetButtonClick()
        {
            Singleton<AudioManager>.Instance.PlayButtonClick();
            if (m_CurrentArg.data.LevelType == LevelType.High)
            {
                // High levels have a play allowance per level pool: the configured limit minus the
                // starts already made. Example: a limit of 3 with 3 starts gives 0, so the retry
                // is refused with a message before any confirmation.
                int freetime = GameConfigDataManager.Instance.HighLevelCanPlayTime - Singleton<UserDataManager>.Instance.UserInfoData.GetHighLevelStartTime(m_CurrentArg.data.LevelPool);
                if (freetime <= 0)
                {
                    Singleton<GameUIManager>.Instance.ShowMessage(StringType.HighLevelTimeNotEnough);
                    return;
                }
            }

            string message = GameUtility.GetString(StringType.ResetGame);
            // The confirmation text is formatted with the level's energy cost; the actual charge
            // happens in ResetOkCallBack.
            Singleton<GameUIManager>.Instance.OpenConBox(string.Format(message, m_CurrentArg.data.LevelCost), ResetOkCallBack);
        }

        void ResetOkCallBack()
        {
            Singleton<AudioManager>.Instance.PlayButtonClick();
            // The retry proceeds when energy covers the cost or an unlimited-energy period is
            // active, and the cost is deducted only outside that period. The battle reset event
            // also reaches ResetGame, which closes this panel.
            if (Singleton<UserDataManager>.Instance.UserCurrencyData.Energy >= m_CurrentArg.data.LevelCost || Singleton<UserDataManager>.Instance.UserCurrencyData.IsInUnLimitEnergyTime())
            {
                if (!Singleton<UserDataManager>.Instance.UserCurrencyData.IsInUnLimitEnergyTime())
                {
                    Singleton<UserDataManager>.Instance.AddEnergy(-m_CurrentArg.data.LevelCost);
                }
                Singleton<EventSystem>.Instance.FireResetGamePuzzleEvent(this, null);
                Singleton<EventSystem>.Instance.FireResetGameBattleEvent(this, null);
                // Removes the background texture and re-shows the battle camera. The check inside
                // ClearBG keeps the later close-animation call from repeating this.
                ClearBG();
                Singleton<GameAnalysisManager>.Instance.SendLevelStartEvent();
            }
            else
            {
                // When energy is short, the energy panel opens with OnBuyEnergyCallBack to try the
                // charge again. The confirmation box is closed in both branches.
                Singleton<GameUIManager>.Instance.ShowMessage(StringType.EnergyNotEnough);
                Singleton<GameUIManager>.Instance.OnOpenEnergyPanel(OnBuyEnergyCallBack);
            }
            Singleton<GameUIManager>.Instance.CloseConBox();
        }

        /// <summary>
        /// Rechecks plain energy only; if the purchase still left too little, nothing happens.
        /// </summary>
        void OnBuyEnergyCallBack()
        {
            if (Singleton<UserDataManager>.Instance.UserCurrencyData.Energy >= m_CurrentArg.data.LevelCost)
            {
                Singleton<UserDataManager>.Instance.AddEnergy(-m_CurrentArg.data.LevelCost);
                Singleton<EventSystem>.Instance.FireResetGamePuzzleEvent(this, null);
                Singleton<EventSystem>.Instance.FireResetGameBattleEvent(this, null);
                ClearBG();
                Singleton<GameAnalysisManager>.Instance.SendLevelStartEvent();
            }
        }

        /// <summary>
        /// 打开商店
        /// </summary>
        public void OnGoStoreButtonClick()
        {
            Singleton<AudioManager>.Instance.PlayButtonClick();
            Singleton<GameUIManager>.Instance.OpenStorePanel(StoreType.Cash);
        }

        public void OnShareButtonClick()
        {
            Singleton<AudioManager>.Instance.PlayButtonClick();
            if (Singleton<UserDataManager>.Instance.UserInfoData.HadUDID())
            {
                // Sharing requires a user id; the shared image is passlevel.png under the
                // persistent data path.
                Singleton<PlatFormManager>.Instance.ShareImgToWeChatMoments(Singleton<AssetManager>.Instance.PersistentDataPath + "/passlevel.png");
            }
            else
            {
                Singleton<GameUIManager>.Instance.ShowMessage(StringType.NotHadUDID);
            }
        }

        /// <summary>
        ///點擊更改玩家角色
        /// </summary>
        public void OnGoCharacterSystemButtonClick()
        {
            Singleton<AudioManager>.Instance.PlayButtonClick();
            Singleton<GameUIManager>.Instance.OpenCharSystemPanel();
        }

        void RandomRewardEnd()
        {
            CheckRomdomBoss();
        }


        /// <summary>
        /// Opens the random boss confirmation only when a boss level id was set.
        /// </summary>
        void CheckRomdomBoss()
        {
            if (m_RandomBossLevelId != 0)
            {
                Singleton<GameUIManager>.Instance.OpenConBox(StringType.EnterRandomBoss, RandomBossOk);
            }
        }

        void RandomBossOk()
        {
            Singleton<GameUIManager>.Instance.CloseConBox();
            // The boss level id is handed to GameManager before the world level loads.
            Singleton<GameManager>.Instance.StartLevelLoadWorldEnd = m_RandomBossLevelId;
            LevelManager.Instance.LoadLevel(Level.World);
        }

        #endregion

        /// <summary>
        /// A null texture leaves the background unchanged. Otherwise the texture is shown behind
        /// the panel, and the hide-battle-camera event is sent with isshow false.
        /// </summary>
        public void RefreshBG(Texture2D tex)
        {
            if (tex != null)
            {
                m_BG.material.mainTexture = tex;
                m_BG.gameObject.SetActive(true);
                SendHideBattleCameraEvent(false);
            }
        }

        /// <summary>
        /// Acts only while a texture is set, so the camera event is sent once even when both a
        /// reset and the close animation call this.
        /// </summary>
        void ClearBG()
        {
            if (m_BG.material.mainTexture != null)
            {
                m_BG.gameObject.SetActive(false);
                m_BG.material.mainTexture = null;
                SendHideBattleCameraEvent(true);
            }
        }

        void SendHideBattleCameraEvent(bool isshow)
        {
            HideBattleCameraArg arg = new HideBattleCameraArg();
            arg.isshow = isshow;
            Singleton<EventSystem>.Instance.FireHideBattleCameraEvent(this, arg);
        }

        /// <summary>
        /// After the close animation, drops the background and calls PanelExit on the share reward
        /// button.
        /// </summary>
        protected override void DoSomethingAfterCloseAnim()
        {
            ClearBG();
            m_SharedRewardButton.PanelExit();
        }

        public void OnClickReplayButton()
        {
            
        }

    }



}
