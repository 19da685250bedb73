/*
 * Drives the divination screen: it shows the DiCash balance, lets the player summon a divination
 * card with a timed ball animation and tween, spend DiCash on a random reward, pay coins to summon
 * the card again, and switch to the embedded exchange panel. InitPanel resets all visible state
 * from UserDataManager and runs before the panel is shown. The click handlers then move the card
 * between the first entry of m_CardFlyPos, where it shows at full size, and the last entry, where
 * it idles at m_CardIdleScale. ShowDivAnim switches the effect objects and buttons together and
 * sets m_InAnim, which blocks card clicks while an animation plays. A DiCash refresh event keeps
 * the balance text current while the component exists.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using PelviRio;

namespace Garvibex.UI
{
    public class DivinationPanel : UIPanelBase
    {
        /// <summary>
        /// Exchange sub-panel shown in place of m_MainPanel; OnExchangeButtonClick opens it and
        /// InitPanel closes it again.
        /// </summary>
        public ExChangePanel m_ExChangePanel;

        public GameObject m_MainPanel;
        public Text m_DiCashValue;
        /// <summary>
        /// Waypoints for the card. Index 0 is where a newly summoned card appears at full size, and
        /// the last index is its idle resting spot. CardFly eases the card through the whole array,
        /// so it must hold at least one element.
        /// </summary>
        public Transform[] m_CardFlyPos;
        public GameObject m_CallCardButton;
        public ButtonValueItem m_CallButton;
        public DivCardItem m_CardItem;
        public GameObject m_ExchangeButton;
        public GameObject m_LoopAnim;
        public GameObject m_LoopAnimBallAnim;
        public GameObject m_DivAnim;
        public GameObject m_DivAnimBallAnim;
        public GameObject m_ExitButton;

        public GameObject m_CallCardAgainObj;
        public Text m_CallCardAgainText;
        public float m_CardShowDuration;
        public float m_CardFlyDuration;
        /// <summary>
        /// Uniform scale of the card while it rests at the last waypoint, e.g. 0.4 shows it at 40%
        /// size.
        /// </summary>
        public float m_CardIdleScale = 0.4f;
        public float m_CardClickFlyTime;

        /// <summary>
        /// Set and cleared only by ShowDivAnim; OnDivCardButtonClick ignores clicks while it is
        /// true.
        /// </summary>
        private bool m_InAnim = false;
        /// <summary>
        /// Seconds of ball animation before the timers in ShowCardAnim, ShowCallCardAgainAnim and
        /// OnDiviButtonClick fire.
        /// </summary>
        private float m_AnimTime = 3f;
        /// <summary>
        /// Fallback costs; InitPanel replaces both with the values from GameConfigDataManager.
        /// </summary>
        private int m_DivinationCost = 100;
        private int m_CallCardAgainCost = 100;

        #region initMethod
        void Start()
        {
            RegisterEvent();
        }
        void OnDestroy()
        {
            UnRegisterEvent();
        }
        /// <summary>
        /// Called from Start and undone in OnDestroy, so the handler is attached for as long as the
        /// component lives.
        /// </summary>
        public void RegisterEvent()
        {
            Singleton<EventSystem>.Instance.RefreshDiCashHandler += new EventHandler(RefreshDiCash);
        }
        public void UnRegisterEvent()
        {
            // Skips the removal when the EventSystem singleton is already null during teardown.
            if (Singleton<EventSystem>.Instance != null)
            {
                // A newly built delegate still removes the earlier one, because delegates compare
                // equal by target and method.
                Singleton<EventSystem>.Instance.RefreshDiCashHandler -= new EventHandler(RefreshDiCash);
            }
        }
        #endregion
        public void InitPanel()
        {
            // Restores the main view and closes the exchange sub-panel, undoing
            // OnExchangeButtonClick; OnReturnButtonClick relies on this to come back from
            // exchange.
            m_MainPanel.SetActive(true);
            m_ExchangeButton.SetActive(true);
            m_ExChangePanel.ClosePanelDirect(true);

            // Fills the balance right away instead of waiting for the next event;
            // ShowDivAnim(false) returns the loop animation and the buttons to their idle state.
            RefreshDiCash(this, null);
            ShowDivAnim(false);

            m_DivinationCost = GameConfigDataManager.Instance.DivinationCost;
            m_CallButton.m_ValueText.text = m_DivinationCost.ToString();

            m_CallCardAgainCost = GameConfigDataManager.Instance.CallDivCardAgainCost;
            m_CallCardAgainText.text = m_CallCardAgainCost.ToString();

            // flag is true when the player holds no divination card, and then only the summon
            // button shows. Otherwise the stored card is rebuilt and parked at the last waypoint
            // at idle scale, and the divine button shows instead.
            bool flag = !Singleton<UserDataManager>.Instance.UserInfoData.IsHadDivCard();
            m_CallCardButton.SetActive(flag);
            m_CallButton.SetActive(!flag);
            if (!flag)
            {
                RefreshDivCard();
                m_CardItem.transform.localPosition = m_CardFlyPos[m_CardFlyPos.Length - 1].localPosition;
                m_CardItem.transform.localScale = new Vector3(m_CardIdleScale, m_CardIdleScale, m_CardIdleScale);
            }
            else
            {
                // Scale zero hides the card until a summon animation grows it.
                m_CardItem.transform.localScale = Vector3.zero;
            }

            // The tutorial with id 179002 starts only until the user data marks it complete.
            if (!Singleton<UserDataManager>.Instance.UserInfoData.IsTutorialComplete(179002))
            {
                TutorialData data = new TutorialData();
                data.SetTutorialData(179002, "DivinationPlot");
                Singleton<GameUIManager>.Instance.StartTutorial(data, null);
            }
            Singleton<UserDataManager>.Instance.UserInfoData.FirstOpenPanel(NewMaskType.DivFirstOpen);

            ShowPanelDirect(UIPanelType.DivinationPanel, false);
        }

        private void RefreshDiCash(object obj, EventArgs arg)
        {
            m_DiCashValue.text = Singleton<UserDataManager>.Instance.UserCurrencyData.DiCash.ToString();
        }
        /// <summary>
        /// Both types start as None and are overwritten by the out parameters before the card view
        /// is initialised with them.
        /// </summary>
        private void RefreshDivCard()
        {
            ItemType type = ItemType.None;
            BlockType blockType = BlockType.None;
            Singleton<UserDataManager>.Instance.UserInfoData.GetDivCardInfo(out type, out blockType);
            m_CardItem.Init(type, blockType);
        }
        public override void OnExitButtonClick()
        {
            // Switches to the adventure panel and opens it from the transition callback.
            ChangePanelDirect(UIPanelType.AdventurePanel, () =>
            {
                Singleton<GameUIManager>.Instance.OpenPanel<AdventurePanel>(UIPanelType.AdventurePanel);
            });
        }
        public void OnReturnButtonClick()
        {
            Singleton<AudioManager>.Instance.PlayButtonClick();
            InitPanel();
        }
        public void OnExchangeButtonClick()
        {
            Singleton<AudioManager>.Instance.PlayButtonClick();
            // Hides the main view and the exchange button while the sub-panel is up; InitPanel
            // shows both again.
            m_MainPanel.SetActive(false);
            m_ExchangeButton.SetActive(false);
            m_ExChangePanel.InitPanel();
            m_ExChangePanel.ShowPanelDirect(UIPanelType.ExChangePanel, false);
        }
        /// <summary>
        /// 点击操作
        /// </summary>
        public void OnCallCardButtonClick()
        {
            Singleton<AudioManager>.Instance.Play(AudioType.Audio_Divination);
            Singleton<AudioManager>.Instance.PlayButtonClick();
            m_CallCardButton.SetActive(false);
            // Loads the card's item and block types into the view before the animation reveals it.
            RefreshDivCard();
            ShowCardAnim();
            //添加每日任务记录
            Singleton<UserDataManager>.Instance.UserInfoData.AddDailyTaskCount(DailyTaskType.CallDivCard, true);
            // Drops the "can call card" marker now that the card has been called.
            Singleton<GameUIManager>.Instance.RefreshNewMask(NewMaskType.DivCanCallCard, NewMaskShowType.NoMask);
        }
        /// <summary>
        /// 召唤占卜牌动画
        /// </summary>
        private void ShowCardAnim()
        {
            // Timeline: the ball animation plays for m_AnimTime seconds. Then the card snaps to
            // waypoint 0, grows to 1.2 over 0.3 s, settles to 1 over 0.05 s and holds for 1 s, so
            // CardFly starts about 1.35 s after the timer fires.
            ShowDivAnim(true);
            Singleton<UnityTimer>.Instance.StartTimer(m_AnimTime, () =>
            {
                m_LoopAnimBallAnim.SetActive(false);
                m_DivAnimBallAnim.SetActive(false);
                m_CardItem.transform.localPosition = m_CardFlyPos[0].transform.localPosition;

                Sequence sequence = DOTween.Sequence();
                sequence.Append(m_CardItem.transform.DOScale(1.2f, 0.3f));
                sequence.Append(m_CardItem.transform.DOScale(1f, 0.05f));
                sequence.AppendInterval(1f);
                sequence.OnComplete(CardFly);
                sequence.Play();
            }
            );
        }
        /// <summary>
        /// 卡片展示飞行
        /// </summary>
        private void CardFly()
        {
            // Ends the animation state, which re-enables the buttons and card clicks. The card
            // then shrinks to idle scale while it moves through every waypoint over
            // m_CardFlyDuration, and FlyEnd shows the divine button when the move completes.
            ShowDivAnim(false);
            m_LoopAnimBallAnim.SetActive(true);
            m_CardItem.transform.DOScale(new Vector3(m_CardIdleScale, m_CardIdleScale, m_CardIdleScale), m_CardFlyDuration);
            TweenUtility.DoEaseMove(m_CardItem.transform, m_CardFlyPos, m_CardFlyDuration, FlyEnd);
        }
        private void FlyEnd()
        {
            m_CallButton.SetActive(true);
        }

        public void OnDiviButtonClick()
        {
            Singleton<AudioManager>.Instance.PlayButtonClick();
            // DiCash is checked against the cost before the draw. If RandomOne returns null, the
            // click does nothing and no currency is spent.
            if (Singleton<UserDataManager>.Instance.UserCurrencyData.DiCash >= m_DivinationCost)
            {
                UserItemData GetData = DivinationDataManager.Instance.RandomOne();
                if (GetData != null)
                {
                    // The cost is deducted, the reward and one GameUtility.MuEnergyItem are added,
                    // and the data is saved, all before the animation; the reward panels appear
                    // only after m_AnimTime.
                    Singleton<UserDataManager>.Instance.AddDivCash(-1 * m_DivinationCost, true, true);

                    UserItemData changeTopieceData = Singleton<UserDataManager>.Instance.AddItem(GetData);
                    Singleton<UserDataManager>.Instance.AddItem(GameUtility.MuEnergyItem, 1);

                    // A character reward for which AddItem returned null is saved as character
                    // data; every other outcome, including a non-null changeTopieceData, saves
                    // package data.
                    if (GetData.Data.ItemType == ItemType.Character && changeTopieceData == null)
                    {
                        Singleton<UserDataManager>.Instance.WriterToFile(UserDataType.CharacterData);
                    }
                    else
                    {
                        Singleton<UserDataManager>.Instance.WriterToFile(UserDataType.PackageData);
                    }
                    ShowDivAnim(true);
                    Singleton<UnityTimer>.Instance.StartTimer(m_AnimTime, () =>
                    {
                        // Opens two reward panels: the drawn item with its AddItem result, then
                        // the single MuEnergy item.
                        Singleton<GameUIManager>.Instance.OpenGetRewardPanel(GetData, changeTopieceData);
                        Singleton<GameUIManager>.Instance.OpenGetRewardPanel(new UserItemData(GameUtility.MuEnergyItem, 1), false);
                        ShowDivAnim(false);
                    });
                    Singleton<AudioManager>.Instance.Play(AudioType.Audio_Divination);

                    Singleton<GameAnalysisManager>.Instance.SendDivinationCallEvent(GetData, m_DivinationCost);
                }
            }
            else
            {
                Singleton<GameUIManager>.Instance.ShowMessage(StringType.DivCashNotEnough);
            }
        }
        public void OnDivCardButtonClick()
        {
            // Ignored while an animation plays. A click while the call-again prompt is already
            // visible does nothing either.
            if (!m_InAnim)
            {
                Singleton<AudioManager>.Instance.PlayButtonClick();
                if (!m_CallCardAgainObj.activeSelf)
                {
                    m_LoopAnimBallAnim.SetActive(false);
                    // DOKill stops any running scale or move tween, so the new tweens start from
                    // the card's current transform instead of competing with it.
                    m_CardItem.transform.DOKill();
                    m_CardItem.transform.DOScale(Vector3.one, m_CardClickFlyTime);
                    m_CardItem.transform.DOLocalMove(m_CardFlyPos[0].localPosition, m_CardClickFlyTime);
                    m_CallCardAgainObj.SetActive(true);
                }
            }
        }
        /// <summary>
        /// Reverses OnDivCardButtonClick: the card returns to the last waypoint at idle scale and
        /// the prompt is hidden.
        /// </summary>
        public void CancelCallCardAgainButtonClick()
        {
            Singleton<AudioManager>.Instance.PlayButtonClick();
            m_LoopAnimBallAnim.SetActive(true);
            m_CardItem.transform.DOKill();
            m_CardItem.transform.DOScale(new Vector3(m_CardIdleScale, m_CardIdleScale, m_CardIdleScale), m_CardClickFlyTime);
            m_CardItem.transform.DOLocalMove(m_CardFlyPos[m_CardFlyPos.Length - 1].localPosition, m_CardClickFlyTime);
            m_CallCardAgainObj.SetActive(false);
        }
        public void CallCardAgainButtonClick()
        {
            Singleton<AudioManager>.Instance.PlayButtonClick();
            // Needs enough coins and a positive cost; a configured cost of zero or less always
            // opens the coin-shortage panel instead.
            if (Singleton<UserDataManager>.Instance.UserCurrencyData.Coin >= m_CallCardAgainCost && m_CallCardAgainCost > 0)
            {
                Singleton<AudioManager>.Instance.Play(AudioType.Audio_Divination);
                //每日任务
                Singleton<UserDataManager>.Instance.UserInfoData.AddDailyTaskCount(DailyTaskType.CallDivCard, false);
                Singleton<UserDataManager>.Instance.AddCoin(-1 * m_CallCardAgainCost, true, true);
                m_CallCardAgainObj.SetActive(false);
                // The old card is hidden and its stored info cleared before RefreshDivCard, so the
                // view loads whatever card data exists after the clear.
                m_CardItem.transform.DOKill();
                m_CardItem.transform.localScale = Vector3.zero;
                Singleton<UserDataManager>.Instance.UserInfoData.ClearDivCardInfo();
                RefreshDivCard();
                ShowCallCardAgainAnim();
                Singleton<GameAnalysisManager>.Instance.SendBuyDivinationCallCardEvent(m_CallCardAgainCost);
            }
            else
            {
                Singleton<GameUIManager>.Instance.OpenCoinNotEnoughPanel(OpenConxBoxType.Default, 0);
            }
        }
        /// <summary>
        /// Same reveal as ShowCardAnim but without the 1 s hold and the fly. The card stays
        /// full-size at waypoint 0, and the call-again prompt reappears so the player can pay again
        /// or cancel.
        /// </summary>
        private void ShowCallCardAgainAnim()
        {
            ShowDivAnim(true);
            Singleton<UnityTimer>.Instance.StartTimer(m_AnimTime, () =>
            {
                m_LoopAnimBallAnim.SetActive(false);
                m_DivAnimBallAnim.SetActive(false);
                m_CardItem.transform.localPosition = m_CardFlyPos[0].transform.localPosition;

                Sequence sequence = DOTween.Sequence();
                sequence.Append(m_CardItem.transform.DOScale(1.2f, 0.3f));
                sequence.Append(m_CardItem.transform.DOScale(1f, 0.05f));
                sequence.OnComplete(() =>
                {
                    ShowDivAnim(false);
                    m_CallCardAgainObj.SetActive(true);
                });
                sequence.Play();
            }
            );
        }
        /// <summary>
        /// Single switch for the animation state. True shows the divination and ball effects, hides
        /// the loop animation and the exchange, exit and divine buttons, and sets m_InAnim; false
        /// reverses each of these. m_LoopAnimBallAnim is left to the callers.
        /// </summary>
        private void ShowDivAnim(bool isshow)
        {
            m_LoopAnim.SetActive(!isshow);
            m_DivAnim.SetActive(isshow);
            m_DivAnimBallAnim.SetActive(isshow);
            m_ExchangeButton.SetActive(!isshow);
            m_ExitButton.SetActive(!isshow);
            m_CallButton.SetActive(!isshow);
            m_InAnim = isshow;
        }

        public void OnCallPreViewButtonClick()
        {
            Singleton<GameUIManager>.Instance.OpenCallPreViewPanel(CallStoreType.Divnation);
        }
    }
}
