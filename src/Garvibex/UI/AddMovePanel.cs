/*
 * Offers a way to keep playing a battle that has run out of moves or time. An event opens the
 * panel with a dialog text, and the player can use an owned move item, buy one with coins, or
 * watch a limited number of ads. Each successful path fires the limit refresh events with 5 moves,
 * or 26 for a time battle, and then closes the panel. Exit closes it and fires the give-up event.
 * The fields set when the panel is shown steer the later button handlers and the ad callback.
 */
using UnityEngine;
using UnityEngine.UI;
using Garvibex.Core;
using DG.Tweening;
using PelviRio;

namespace Garvibex.UI
{
    /// <summary>
    /// 增加步数面板
    /// </summary>
    public class AddMovePanel : UIPanelBase
    {
        /// <summary>
        /// 拥有步数
        /// </summary>
        public GameObject m_HadItemObj;
        /// <summary>
        /// 购买步数
        /// </summary>
        public GameObject m_BuyItemObj;
        /// <summary>
        /// 加步数
        /// </summary>
        public GameObject m_AddMoveObj;
        /// <summary>
        /// 加时间
        /// </summary>
        public GameObject m_AddTimeObj;
        /// <summary>
        /// 步数标题
        /// </summary>
        public Image m_AddMoveTitle;
        /// <summary>
        /// 加时间标题
        /// </summary>
        public Image m_AddTimeTitle;
        /// <summary>
        /// 继续博采
        /// </summary>
        public Image m_BetTitle;
        /// <summary>
        /// 步数数量
        /// </summary>
        public Text m_ItemCount;
        /// <summary>
        /// 步数价格
        /// </summary>
        public Text m_ItemPrice;
        /// <summary>
        /// 步数折扣显示
        /// </summary>
        public GameObject m_ItemDisCountObj;
        /// <summary>
        /// 折扣显示字符串
        /// </summary>
        public Text m_ItemDisCountStr;
        /// <summary>
        /// 对话文字
        /// </summary>
        public Text m_DialogText;
        /// <summary>
        /// 广告
        /// </summary>
        public GameObject m_AdPanel;
        /// <summary>
        /// 广告值
        /// </summary>
        public Text m_AdValue;
        /// <summary>
        /// 广告提示
        /// </summary>
        public Text m_AddMoveTip;

        /// <summary>
        /// 加步数
        /// </summary>
        private StoreItemData m_Itemdata;
        /// <summary>
        /// 步数类型
        /// </summary>
        private LimitType m_BattleType;
        /// <summary>
        /// 加载广告
        /// </summary>
        private bool m_InAd;
        /// <summary>
        /// 已经播放过广告
        /// </summary>
        private bool m_HadPlayAd;

        /// <summary>
        /// 开始
        /// </summary>
        private void Start()
        {
            // The handlers stay subscribed while the object is inactive, and that is how
            // ShowAddMove reaches a hidden panel.
            RegisterEvent();
            gameObject.SetActive(false);
            transform.localScale = Vector3.one;
        }
        /// <summary>
        /// 摧毁
        /// </summary>
        private void OnDestroy()
        {
            UnRegisterEvent();
        }

        /// <summary>
        /// 注册事件
        /// </summary>
        private void RegisterEvent()
        {
            Singleton<EventSystem>.Instance.ShowAddMoveHandler += new System.EventHandler<ShowAddMoveArg>(ShowAddMove);
            Singleton<EventSystem>.Instance.AdCallBackHandler += new System.EventHandler<AdCallBackArg>(ShowAddCallBack);

            Singleton<EventSystem>.Instance.ResetGameBattleHandler += new System.EventHandler(ResetGame);
        }
        /// <summary>
        /// 注销事件
        /// </summary>
        private void UnRegisterEvent()
        {
            // Checks the singleton before unsubscribing, in case it is already gone when the panel
            // is destroyed.
            if (Singleton<EventSystem>.Instance != null)
            {
                Singleton<EventSystem>.Instance.ShowAddMoveHandler -= ShowAddMove;
                Singleton<EventSystem>.Instance.AdCallBackHandler -= ShowAddCallBack;
                Singleton<EventSystem>.Instance.ResetGameBattleHandler -= ResetGame;
            }
        }

        /// <summary>
        /// 显示加步数
        /// </summary>
        /// <param name="arg"></param>
        private void ShowAddMove(object obj, ShowAddMoveArg arg)
        {
            string tContent = string.Empty;

            bool NoItem = false;

            // Kept for the button handlers and the ad callback, which choose between adding moves
            // and adding time from it.
            m_BattleType = arg.type;

            // Any type other than move, including limit, shows the add-time block.
            bool hadMove = (m_BattleType == LimitType.move);
            m_AddTimeObj.SetActive(!hadMove);
            m_AddMoveObj.SetActive(hadMove);

            m_AddTimeTitle.enabled = false;
            m_AddMoveTitle.enabled = false;
            m_BetTitle.enabled = false;

            // A BatFly failure takes precedence over the limit type. It always opens the purchase
            // view with the bet title, even in a move battle.
            if (arg.failtype == LevelFailReasonType.BatFly)
            {
                tContent = GameUtility.GetString(StringType.AddMove_BetTip);
                m_BuyItemObj.SetActive(true);
                m_HadItemObj.SetActive(false);
                m_BetTitle.enabled = true;
                NoItem = true;
            }
            else
            {
                if (m_BattleType == LimitType.time)
                {
                    tContent = GameUtility.GetString(StringType.AddMove_AddTimeTip);
                    m_BuyItemObj.SetActive(true);
                    m_HadItemObj.SetActive(false);
                    m_AddTimeTitle.enabled = true;
                    NoItem = true;
                }
                else if (m_BattleType == LimitType.move)
                {
                    // In weekly battles the tip text comes from the active event data, and an
                    // ActiveArg2 of WeekBattle2 selects the alternate text.
                    if (arg.lvType == LevelType.WeekBattle)
                    {
                        ActiveData acData = ActiveDataManager.Instance.GetData(Singleton<UserDataManager>.Instance.UserInfoData.WeekBattleId);
                        if (acData != null && acData.ActiveArg2 =="WeekBattle2")
                        {
                            tContent = GameUtility.GetString(StringType.WeekBattle_AddMoveTip1);
                        }
                        else
                        {
                            tContent = GameUtility.GetString(StringType.WeekBattle_AddMoveTip);
                        }
                    }
                    else
                    {
                        tContent = GameUtility.GetString(StringType.AddMove_AddMoveTip);
                    }

                    // Temporary items are counted first, and the package only when none are left.
                    // For example, temp 0 and package 2 shows 2 with the use view, while both at 0
                    // switches to the buy view.
                    int count = Singleton<UserDataManager>.Instance.UserInfoData.GetTempItemCount((int)(BattleItemType.AddMove));

                    if (count <= 0)
                    {
                        count = Singleton<UserDataManager>.Instance.UserPackageData.GetItemCount((int)(BattleItemType.AddMove));
                    }
                    NoItem = (count <= 0);
                    m_HadItemObj.SetActive(!NoItem);
                    m_BuyItemObj.SetActive(NoItem);

                    m_AddMoveTitle.enabled = true;

                    // With an owned item the panel is shown right away. The buy view is shown
                    // further down, and only once store data is found.
                    if (!NoItem)
                    {
                        m_ItemCount.text = count.ToString();

                        ShowPanelDirect(UIPanelType.AddMovePanel, false);
                    }
                }
            }

            m_DialogText.text = tContent;
            if (NoItem)
            {
                // Cached for BuyItemButtonClick. If the store has no entry for this item, this
                // branch does not call ShowPanelDirect.
                m_Itemdata = StoreItemDataManager.Instance.GetDataByItemId((int)BattleItemType.AddMove);
                if (m_Itemdata != null)
                {
                    bool IsDis = m_Itemdata.IsInDisCount;
                    m_ItemDisCountObj.SetActive(IsDis);
                    // The label shows DisCountPrice whether or not a discount is active, and
                    // BuyItemButtonClick charges that same price.
                    m_ItemPrice.text = m_Itemdata.DisCountPrice.ToString();

                    if (IsDis)
                    {
                        m_ItemDisCountStr.text = m_Itemdata.RealDisCountStr;
                    }
                    ShowPanelDirect(UIPanelType.AddMovePanel, false);
                }
            }
            // The ad offer starts hidden on each showing and reappears only when every condition
            // below holds.
            m_AdPanel.SetActive(false);
            #region 广告出现
            int CurAdAddTimes=Singleton<UserDataManager>.Instance.UserInfoData.AdAddMoveTime;
            int MaxAdAddTimes=GameConfigDataManager.Instance.AdCanAddMoveTime;
            // Remaining ad uses. For example, a configured maximum of 3 with 1 already used gives
            // 2, which is shown in m_AdValue; with 3 used it is 0 and no offer appears.
            int Times = MaxAdAddTimes - CurAdAddTimes;
            
            // The ad is not offered in weekly battles, and not a second time until ResetGame
            // clears m_HadPlayAd. It is also not offered when the ad manager reports no ad ready.
            if (arg.lvType != LevelType.WeekBattle && m_HadPlayAd == false && Times > 0 && Singleton<AdManager>.Instance.IsReady())
            {
                m_AdPanel.SetActive(true);
                m_AdValue.text = GameUtility.GetFormatString(StringType.AdPanel_AddMoveValue, Times);
                if (m_BattleType == LimitType.move)
                {
                    m_AddMoveTip.text = GameUtility.GetString(StringType.AdPanel_AdMoveTip, StringType.AdPanel_AdMoveTipAddMove);
                }
                else if (m_BattleType == LimitType.time)
                {
                    m_AddMoveTip.text = GameUtility.GetString(StringType.AdPanel_AdMoveTip, StringType.AdPanel_AdMoveTipAddTime);
                }
            }
            #endregion
        }
        /// <summary>
        /// 重置游戏
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="arg"></param>
        private void ResetGame(object obj, System.EventArgs arg)
        {
            // Runs on battle reset so that the ad offer can appear again in the next game.
            m_HadPlayAd = false;
        }
        /// <summary>
        /// 广告回调
        /// </summary>
        /// <param name="adarg"></param>
        private void ShowAddCallBack(object obj, AdCallBackArg adarg)
        {
            // AdCallBackHandler is a shared event, so results are ignored unless this panel
            // requested the ad. Only a successful show clears m_InAd.
            if (m_InAd)
            {
                if (adarg.ShowOk)
                {
                    m_InAd = false;
                    m_HadPlayAd = true;
                    // The counter is written to file straight away, so the remaining-uses check in
                    // ShowAddMove works from the saved count.
                    Singleton<UserDataManager>.Instance.UserInfoData.AdAddMoveTime += 1;
                    Singleton<UserDataManager>.Instance.WriterToFile(UserDataType.InfoData);
                    //向战斗中增加回合
                    if (m_BattleType != LimitType.limit)
                    {
                        // Gives the same reward as a purchase: 5 moves in a move battle, or 26 in
                        // a time battle. A limit battle gets no reward and the panel stays open.
                        RefreshLimitArg rlarg = new RefreshLimitArg();
                        if (m_BattleType == LimitType.move)
                        {
                            rlarg.type = AddType.Move;
                            rlarg.count = 5;
                        }
                        else if (m_BattleType == LimitType.time)
                        {
                            rlarg.type = AddType.Time;
                            rlarg.count = 26;
                        }
                        // BuyAddMove is set on every reward path in this class, the ad path
                        // included.
                        rlarg.BuyAddMove = true;
                        Singleton<EventSystem>.Instance.FireRefreshLimitEvent(this, rlarg);
                        Singleton<EventSystem>.Instance.FireRefreshLimitToUIEvent(this, null);

                        ClosePanelDirect(true);
                    }
                }
            }
        }

        /// <summary>
        /// 购买道具点击
        /// </summary>
        public void BuyItemButtonClick()
        {
            Singleton<AudioManager>.Instance.PlayButtonClick();

            // Needs the store data cached by ShowAddMove and a battle type other than limit;
            // otherwise the click only plays the sound.
            if (m_Itemdata != null &&
                m_BattleType != LimitType.limit)
            {
                // A price of zero or below is handled like too few coins and opens the
                // coin-not-enough panel instead of granting the item.
                if (Singleton<UserDataManager>.Instance.UserCurrencyData.Coin >= m_Itemdata.DisCountPrice
                    && m_Itemdata.DisCountPrice > 0)
                {
                    // Coins are deducted by passing a negative amount to AddCoin, before the
                    // reward events fire.
                    Singleton<UserDataManager>.Instance.AddCoin(-m_Itemdata.DisCountPrice, true, true);

                    //向战斗中增加回合
                    RefreshLimitArg rlarg = new RefreshLimitArg();
                    if (m_BattleType == LimitType.move)
                    {
                        rlarg.type = AddType.Move;
                        rlarg.count = 5;
                    }
                    else if (m_BattleType == LimitType.time)
                    {
                        rlarg.type = AddType.Time;
                        rlarg.count = 26;
                    }
                    rlarg.BuyAddMove = true;
                     Singleton<EventSystem>.Instance.FireRefreshLimitEvent(this, rlarg);
                     Singleton<EventSystem>.Instance.FireRefreshLimitToUIEvent(this, null);

                    ClosePanelDirect(true);

                    // Analytics gets the same RefreshLimitArg and the price charged, after the
                    // panel has closed.
                    Singleton<GameAnalysisManager>.Instance.SendBuyItemInBattleEvent(rlarg,m_Itemdata.DisCountPrice);
                }
                else
                {
                    Singleton<GameUIManager>.Instance.OpenCoinNotEnoughPanel(OpenConxBoxType.AddMove, 0);
                }
            }
        }

        /// <summary>
        /// 使用道具
        /// </summary>
        public void UseItemButtonClick()
        {
            Singleton<AudioManager>.Instance.PlayButtonClick();

            // Owned items only add moves, so a time battle ignores this click.
            if (m_BattleType != LimitType.time)
            {
                int count = Singleton<UserDataManager>.Instance.UserInfoData.GetTempItemCount((int)(BattleItemType.AddMove));
                if (count > 0)
                {
                    // Temporary items are spent before package items, in the same order
                    // ShowAddMove uses to count them.
                    Singleton<UserDataManager>.Instance.UserInfoData.UseTempItem((int)(BattleItemType.AddMove));
                    //向战斗中增加回合
                    RefreshLimitArg rlarg = new RefreshLimitArg();
                    rlarg.type = AddType.Move;
                    rlarg.count = 5;
                    rlarg.BuyAddMove = true;
                    Singleton<EventSystem>.Instance.FireRefreshLimitEvent(this, rlarg);
                    Singleton<EventSystem>.Instance.FireRefreshLimitToUIEvent(this, null);

                    ClosePanelDirect(true);
                    // Refreshes the battle item display after an item has been consumed.
                    Singleton<EventSystem>.Instance.FireRefreshBattleItemEvent(this, null);
                }
                else
                {
                    count = Singleton<UserDataManager>.Instance.UserPackageData.GetItemCount((int)(BattleItemType.AddMove));

                    if (count > 0)
                    {
                        // The reward is granted only if UseItem reports success; otherwise the
                        // panel stays open.
                        if (Singleton<UserDataManager>.Instance.UserPackageData.UseItem((int)(BattleItemType.AddMove)))
                        {
                            //向战斗中增加回合
                            RefreshLimitArg rlarg = new RefreshLimitArg();
                            rlarg.type = AddType.Move;
                            rlarg.count = 5;
                            rlarg.BuyAddMove = true;
                            Singleton<EventSystem>.Instance.FireRefreshLimitEvent(this, rlarg);
                            Singleton<EventSystem>.Instance.FireRefreshLimitToUIEvent(this, null);

                            ClosePanelDirect(true);
                            Singleton<EventSystem>.Instance.FireRefreshBattleItemEvent(this, null);
                        }
                    }
                }
            }
        }


        /// <summary>
        /// 播放广告按钮
        /// </summary>
        public void OnPlayAdButtonClick()
        {
            // With no network at all, no ad is requested and a message is shown instead.
            if (Application.internetReachability != NetworkReachability.NotReachable)
            {
                // Set before ShowAd so that ShowAddCallBack accepts the result of this request.
                m_InAd = true;
                Singleton<AdManager>.Instance.ShowAd("PlusStep");
            }
            else
            {
                Singleton<GameUIManager>.Instance.ShowMessage(StringType.NeedNetWork);
            }      
        }
        /// <summary>
        /// 退出按钮
        /// </summary>
        public void ExitButtonClick()
        {
            Singleton<AudioManager>.Instance.PlayButtonClick();

            ClosePanelDirect(true);

            Singleton<EventSystem>.Instance.FireGiveUpBattleEvent(this, null);
        }
    }
}
