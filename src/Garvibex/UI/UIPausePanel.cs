/*
 * Runs the in-battle pause menu. Init toggles the menu. The first opening records each menu
 * button's resting world position and loads the current level's data. Opening snaps the background
 * and buttons to zero scale and alpha at the pause button, grows the background, then flies the
 * buttons out one after another. Closing plays the same steps in reverse and deactivates the
 * button container once the background has faded. The resume, exit, sound, music and restart
 * handlers go through confirmation boxes. Restart rules depend on the level type: a restart
 * charges play counts or energy before firing the reset events.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System.Collections.Generic;
using DG.Tweening.Core;
using PelviRio;

namespace Garvibex.UI
{
    public class UIPausePanel : UIPanelBase
    {
        public Image m_BgImage;
        public Image m_PauseButton;
        public List<Image> m_PanelButton;
        public GameObject m_PasuseButtonsobj;
        public Image m_SelfMask;


        /// <summary>
        /// True while the menu counts as open. Init reads it to choose between opening and closing.
        /// Close sets it false at the start of its animation, so calling Init during a close
        /// reopens the menu at once.
        /// </summary>
        private bool m_Show = false;
        /// <summary>
        /// Guards the one-time capture of button positions and level data. Because of this,
        /// m_CurrentLevelData keeps the level read at the first opening. Return and the reset
        /// handlers need Init to have run at least once.
        /// </summary>
        private bool m_Init = false;

        private LevelData        m_CurrentLevelData;

        /// <summary>
        /// Index i holds the resting position of m_PanelButton[i], and the show animation moves
        /// each button back to its own entry, so both lists must stay in the same order.
        /// </summary>
        private List<Vector3> m_DefaultPos = new List<Vector3>();

        public float m_BgShowTime = 0.2f;
        public float m_ButtonShowTime = 0.1f;
        /// <summary>
        /// Button i waits i times this value before it animates. With the defaults, three buttons
        /// start at 0, 0.9 and 1.8 seconds, and each one takes 0.1 seconds.
        /// </summary>
        public float m_ButtonShowTimeOffset = 0.9f;

        /// <summary>
        /// These hold the state the icons last showed. Both start true, so the open sprites are
        /// assumed at first, and a sprite is swapped only when the user data differs from these
        /// values.
        /// </summary>
        private bool m_AudioOpen = true;
        private bool m_MusicOpen = true;

        public void Init()
        {
            if (!m_Show)
            {
                if (!m_Init)
                {
                    m_Init = true;

                    for (int i = 0; i < m_PanelButton.Count; i++)
                    {
                        // Positions are captured here, before the show animation snaps every
                        // button onto the pause button.
                        m_DefaultPos.Add(m_PanelButton[i].rectTransform.position);

                    }
                    m_CurrentLevelData = LevelDataManager.Instance.GetSafeData(GameManager.Instance.CurrentLevel);
                }
               
                m_Show = true;
                PanusePanelShowAnim();
                RefreshMusicAndAudio();
            }
            else
            {
                // Calling Init while the menu is open closes it.
                PausePanelCloseAnim();
            }
            
            
        }

        /// <summary>
        /// Swaps a sprite only when the stored user setting differs from the cached flag. Button 0
        /// carries the audio icon and button 1 the music icon, so m_PanelButton needs at least two
        /// entries.
        /// </summary>
        private void RefreshMusicAndAudio()
        {
            if (m_AudioOpen != UserDataManager.Instance.UserInfoData.IsAudioOpen)
            {
                m_AudioOpen = UserDataManager.Instance.UserInfoData.IsAudioOpen;

                string spriteName = "BattlePause_Audio";

                if (!m_AudioOpen)
                {
                    spriteName = "BattlePause_AudioClose";
                }

                m_PanelButton[0].sprite = SpriteUtility.GetSprite(spriteName);

            }

            if (m_MusicOpen != UserDataManager.Instance.UserInfoData.IsMusicOpen)
            {
                m_MusicOpen = UserDataManager.Instance.UserInfoData.IsMusicOpen;


                string spriteName = "BattlePause_Music";

                if (!m_MusicOpen)
                {
                    spriteName = "BattlePause_MusicClose";
                }

                m_PanelButton[1].sprite = SpriteUtility.GetSprite(spriteName);
            }
        }

        private void PausePanelCloseAnim()
        {
            m_SelfMask.enabled = false;
            m_Show = false;
            // Panel本身动画
            m_BgImage.DOKill(false);
            // Kill with complete set to false stops the running tweens where they are, so the
            // collapse starts from wherever the opening left each button.
            for (int i = 0; i < m_PanelButton.Count; i++)
            {
                m_PanelButton[i].DOKill(false);
            }
            for (int i = 0; i < m_PanelButton.Count; i++)
            {
                // Each button flies back onto the pause button, shrinking and fading, with the
                // same stagger as the opening.
                m_PanelButton[i].rectTransform.DOMove(m_PauseButton.rectTransform.position, m_ButtonShowTime).SetDelay(i * m_ButtonShowTimeOffset);
                m_PanelButton[i].rectTransform.DOScale(0.0f, m_ButtonShowTime).SetDelay(i * m_ButtonShowTimeOffset);
                m_PanelButton[i].DOFade(0, m_ButtonShowTime).SetDelay(i * m_ButtonShowTimeOffset);
            }
            // The background waits until the last button has started collapsing. With three
            // buttons and an offset of 0.9, it starts shrinking at 1.8 seconds.
            float delay = (m_PanelButton.Count - 1) * m_ButtonShowTimeOffset;
            m_BgImage.rectTransform.DOScale(0.0f, m_BgShowTime).SetDelay(delay); m_BgImage.DOFade(0, m_BgShowTime)
               .SetDelay(delay).OnComplete(() =>
           {
               // The container is hidden only after the background has fully faded, so the buttons
               // stay visible for the whole collapse.
               if (m_PasuseButtonsobj.activeSelf)
               {
                   m_PasuseButtonsobj.SetActive(false);
               }
           });

        }

        private void PanusePanelShowAnim()
        {
            m_SelfMask.enabled = true;
            // Both the image tweens and the transform tweens are killed. Killing the background
            // image's fade also drops a pending close callback, so it cannot hide the container
            // after the menu reopens.
            m_BgImage.DOKill(false);
            m_BgImage.rectTransform.DOKill(false);
            for (int i = 0; i < m_PanelButton.Count; i++)
            {
                m_PanelButton[i].DOKill(false);
                m_PanelButton[i].rectTransform.DOKill(false);
                m_PanelButton[i].rectTransform.position = m_PauseButton.rectTransform.position;
                // Vector2.zero converts to a Vector3 with z equal to zero, so the button is fully
                // collapsed before it grows.
                m_PanelButton[i].rectTransform.localScale = Vector2.zero;
                m_PanelButton[i].color = new Color(1, 1, 1, 0);
            }
            m_BgImage.rectTransform.localScale = Vector2.zero;
            m_BgImage.color = new Color(1, 1, 1, 0);
            // The container must be active before the tweens start, or the animation would not be
            // seen.
            if (!m_PasuseButtonsobj.activeSelf)
            {
                m_PasuseButtonsobj.SetActive(true);

            }

            m_BgImage.rectTransform.DOScale(1.0f, m_BgShowTime);
            // The buttons start moving only when the background fade finishes. They return to the
            // positions captured in Init.
            m_BgImage.DOFade(1.0f, m_BgShowTime).OnComplete(() =>
            {
                for (int i = 0; i < m_PanelButton.Count; i++)
                {
                    m_PanelButton[i].rectTransform.DOMove(m_DefaultPos[i], m_ButtonShowTime).SetDelay(i * m_ButtonShowTimeOffset);
                    m_PanelButton[i].rectTransform.DOScale(1, m_ButtonShowTime).SetDelay(i * m_ButtonShowTimeOffset);
                    m_PanelButton[i].DOFade(1, m_ButtonShowTime).SetDelay(i * m_ButtonShowTimeOffset);
                }
            });


        }

	

        // 继续游戏按钮
        public void Resume()
        {
            // The close animation also clears m_Show, so the next Init opens the menu again.
            PausePanelCloseAnim();
        }

        // 退出游戏按钮
        public void Return()
        {
            // Only the confirmation text changes with the level type. Every branch confirms into
            // ExitOkButtonDown.
            if (m_CurrentLevelData.LevelType == LevelType.Wanted)
            {
                GameUIManager.Instance.OpenConBox(StringType.Wanted_ExitTip, ExitOkButtonDown);
            }
            else if (m_CurrentLevelData.LevelType == LevelType.WeekBattle)
            {
                GameUIManager.Instance.OpenConBox(StringType.WeekBattle_ExitTip, ExitOkButtonDown);
            }
            else
            {
                GameUIManager.Instance.OpenConBox(StringType.ExitGameTip, ExitOkButtonDown);
            }

        }

        private void ExitOkButtonDown()
        {
            GameUIManager.Instance.CloseConBox();

            GameAnalysisManager.Instance.SendLevelQuitEvent();
            // After a 0.1 second delay, the callback stops every timer and then loads the world
            // level.
            UnityTimer.Instance.StartTimer(0.1f, () =>
            {
                UnityTimer.Instance.StopALL();
                LevelManager.Instance.LoadLevel(Level.World);
            });

        }

        // 背景音乐按键
        public void MusicButtonDown()
        {
            // 背景音乐开了，那么音乐按键是想调整为关
            if (AudioManager.Instance.IsMusicOpen)
            {
                // The toggle follows AudioManager's state, but the icons refresh from
                // UserInfoData. An icon changes only if that data reflects the new state.
                AudioManager.Instance.PauseBackgroundMusic();
            }
            else if (!AudioManager.Instance.IsMusicOpen)
            {
                AudioManager.Instance.Resume();
            }

            RefreshMusicAndAudio();
        }

        // 音效按键
        public void SoundButtonDown()
        {
            // 音效开了，那么音效按键是想调整为关
            if (AudioManager.Instance.IsAudioOpen)
            {
                AudioManager.Instance.CloseAudio();
            }
            else if (!AudioManager.Instance.IsAudioOpen)
            {
                AudioManager.Instance.OpenAudio();
            }

            RefreshMusicAndAudio();
        }

        public void ResetButtonDown()
        {

            if (m_CurrentLevelData.LevelType == LevelType.High)
            {
                // Plays left equals the configured allowance minus the starts recorded for this
                // level pool. For example, 5 allowed and 5 started gives 0, so a message is shown
                // instead of a confirmation.
                int resetHighTime =
                    GameConfigDataManager.Instance.HighLevelCanPlayTime -
                    UserDataManager.Instance.UserInfoData.GetHighLevelStartTime(m_CurrentLevelData.LevelPool);

                if (resetHighTime <= 0)
                {
                    GameUIManager.Instance.ShowMessage(StringType.HighLevelTimeNotEnough);
                }
                else
                {
                    string text = GameUtility.GetString(StringType.ResetGame);
                    // The confirmation text is formatted with the level's energy cost.
                    GameUIManager.Instance.OpenConBox(string.Format(text, m_CurrentLevelData.LevelCost), ResetOkCallBack);
                }

            }
            else if (m_CurrentLevelData.LevelType == LevelType.Wanted)
            {
                // For Wanted levels, an exhausted allowance leads to the buy-count panel instead
                // of a confirmation. ResetOkCallBack is passed on so that a purchase goes straight
                // to the restart.
                int canPlayTime = GameConfigDataManager.Instance.WantedCanPlayTime -
                      UserDataManager.Instance.UserInfoData.WantedStartTime;

                // 如果当前已经超时，先打开购买次数的界面
                if (canPlayTime <= 0)
                {
                    int currentBuyTime = UserDataManager.Instance.UserInfoData.WantedBuyTime;
                    int maxBuyTime = GameConfigDataManager.Instance.WantedCanBuyTime;

                    // For example, 2 bought out of 3 opens the buy panel, while 3 out of 3 only
                    // shows a message.
                    if (currentBuyTime < maxBuyTime)
                    {
                        GameUIManager.Instance.OpenBuyTimePanel(currentBuyTime, maxBuyTime, UIPanelType.WantedPanel,
                                                     ResetOkCallBack);
                    }
                    else
                    {
                        GameUIManager.Instance.ShowMessage(StringType.HighLevel_NoBuyTime);
                    }

                }
                else
                {
                    string contentText = GameUtility.GetString(StringType.Wanted_ResetTip);
                    GameUIManager.Instance.OpenConBox(contentText, ResetOkCallBack); ;

                }

            }
            else if (m_CurrentLevelData.LevelType == LevelType.WeekBattle)
            {
                // Same flow as Wanted, using the weekly battle's counters and panel type.
                int canPlayTime = GameConfigDataManager.Instance.WeekBattleCanPlayTime -
                                     UserDataManager.Instance.UserInfoData.WeekBattleStartTime;

                if (canPlayTime <= 0)
                {
                    int currentBuyTime = UserDataManager.Instance.UserInfoData.WeekBattleBuyTime;
                    int maxBuyTime = GameConfigDataManager.Instance.WeekBattleCanBuyTime;

                    if (currentBuyTime < maxBuyTime)
                    {
                        GameUIManager.Instance.OpenBuyTimePanel(currentBuyTime, maxBuyTime, UIPanelType.WeekBattlePanel,
                                                     ResetOkCallBack);
                    }
                    else
                    {
                        GameUIManager.Instance.ShowMessage(StringType.HighLevel_NoBuyTime);
                    }
                }
                else
                {
                    string contentText = GameUtility.GetString(StringType.WeekBattle_ResetTip);
                    GameUIManager.Instance.OpenConBox(contentText, ResetOkCallBack); ;

                }

            }
            else
            {
                string text = GameUtility.GetString(StringType.ResetGame);
                GameUIManager.Instance.OpenConBox(string.Format(text,m_CurrentLevelData.LevelCost), ResetOkCallBack);
            }


        }

        /// <summary>
        /// Wanted and WeekBattle restarts spend a play count. Other levels spend energy unless
        /// unlimited-energy time is active. When energy is short, the energy panel opens with a
        /// retry callback.
        /// </summary>
        private void ResetOkCallBack()
        {
            if (m_CurrentLevelData.LevelType == LevelType.Wanted)
            {
                EventSystem.Instance.FireResetGamePuzzleEvent(this,null);
                EventSystem.Instance.FireResetGameBattleEvent(this,null);

                // This is the counter that ResetButtonDown subtracts from the allowance, so each
                // confirmed restart reduces the plays left by one.
                UserDataManager.Instance.UserInfoData.WantedStartTime ++;

                UserDataManager.Instance.WriterToFile(UserDataType.InfoData);

                PausePanelCloseAnim();

                GameAnalysisManager.Instance.SendLevelRestartEvent();
            }
            else if (m_CurrentLevelData.LevelType == LevelType.WeekBattle)
            {
                EventSystem.Instance.FireResetGamePuzzleEvent(this, null);
                EventSystem.Instance.FireResetGameBattleEvent(this, null);

                UserDataManager.Instance.UserInfoData.WeekBattleStartTime ++;

                UserDataManager.Instance.WriterToFile(UserDataType.InfoData);

                PausePanelCloseAnim();

                GameAnalysisManager.Instance.SendLevelRestartEvent();
            }
            else if (UserDataManager.Instance.UserCurrencyData.Energy >= m_CurrentLevelData.LevelCost ||
                UserDataManager.Instance.UserCurrencyData.IsInUnLimitEnergyTime())
            {
                // During unlimited-energy time, the restart is free.
                if (!UserDataManager.Instance.UserCurrencyData.IsInUnLimitEnergyTime())
                {
                    UserDataManager.Instance.AddEnergy(-m_CurrentLevelData.LevelCost, true, true);
                }
                EventSystem.Instance.FireResetGamePuzzleEvent(this, null);
                EventSystem.Instance.FireResetGameBattleEvent(this, null);
                PausePanelCloseAnim();

                GameAnalysisManager.Instance.SendLevelRestartEvent();
            }
            else
            {

                GameUIManager.Instance.ShowMessage(StringType.EnergyNotEnough);
                // After a purchase, OnBuyEnergyCallBack retries the restart.
                GameUIManager.Instance.OnOpenEnergyPanel(OnBuyEnergyCallBack);
            }

            // The confirmation box is closed in every branch, including when the energy panel has
            // just opened.
            GameUIManager.Instance.CloseConBox();
        }

        private void OnBuyEnergyCallBack()
        {
            // Checks energy again after the purchase and restarts without asking a second time.
            // Wanted levels are excluded from this path.
            if (m_CurrentLevelData.LevelType != LevelType.Wanted && UserDataManager.Instance.UserCurrencyData.Energy>= m_CurrentLevelData.LevelCost)
            {

                UserDataManager.Instance.AddEnergy(-m_CurrentLevelData.LevelCost, true, true);

                UserDataManager.Instance.WriterToFile(UserDataType.CurrencyData);

                EventSystem.Instance.FireResetGamePuzzleEvent(this, null);
                EventSystem.Instance.FireResetGameBattleEvent(this, null);
                PausePanelCloseAnim();
            }



        }

    }

}
