/*
 * Records game events for analytics. Each public Send or On method builds a short text value and
 * passes it, with an event name, to Log, which writes one line through GameDebug.Log. Three events
 * are also sent to the server: SetUserId sends a RegisterBICmd, SendLoginEvent a LoginBICmd and
 * SendChargeSuccessEvent a PurchaseBICmd. Each of these carries the channel type as CID and the
 * user's Socialtype as SCID. The only shared state is the init flag and the last registered UDID.
 * Item rewards are written as id x count pairs joined by ';', or as "none" when there are none.
 */
using System.Collections.Generic;
using System.Text;
using PelviRio;
using CodeStage.AntiCheat.ObscuredTypes;
using Garvibex.UI;

namespace Garvibex
{
    /// <summary>
    /// The game's analytics. There is no analytics SDK: each event is written to the log, and the events that the
    /// BI server knows (register, login, purchase) are also sent to it as BI commands.
    /// </summary>
    public class GameAnalysisManager : Singleton<GameAnalysisManager>
    {
        /// <summary>
        /// Set by InitAnalysis and never cleared. While it is false, Log tags each line with "(not
        /// init)", so events written before initialisation can be told apart in the log. Events are
        /// logged either way.
        /// </summary>
        private bool m_Init;
        /// <summary>
        /// The UDID last registered by SetUserId. It starts empty, so the first non-empty UDID
        /// always differs from it and is registered. SendLoginEvent writes this value to the log
        /// but puts the current UserInfoData UDID into its command.
        /// </summary>
        private string m_UserId = string.Empty;

        /// <summary>
        /// Call this before other events so their log lines drop the "(not init)" tag. Calling it
        /// again only logs another InitAnalysis line.
        /// </summary>
        public void InitAnalysis()
        {
            m_Init = true;
            Log("InitAnalysis", string.Empty);
        }

        /// <summary>
        /// Takes the player's UDID as the analytics user id; a new id is registered with the BI server.
        /// </summary>
        public void SetUserId()
        {
            string udid = Singleton<UserDataManager>.Instance.UserInfoData.UDID;
            // An empty UDID means there is no id yet, and an unchanged one was already registered;
            // in both cases nothing is logged or sent. For example, calls with A, A, B send two
            // RegisterBICmd commands.
            if (string.IsNullOrEmpty(udid) || udid == m_UserId)
            {
                return;
            }
            // Stored before the command is sent, so a later call with the same UDID returns early
            // whatever became of this command.
            m_UserId = udid;
            Log("SetUserId", udid);
            RegisterBICmd cmd = new RegisterBICmd();
            cmd.UDID = udid;
            cmd.CID = GetCID();
            cmd.SCID = GetSCID();
            NetworkManager.Instance.Send(cmd);
        }

        public void OnGamePause()
        {
            Log("OnGamePause", string.Empty);
        }

        public void OnGameResmue()
        {
            Log("OnGameResume", string.Empty);
        }

        public void ChangeName()
        {
            Log("ChangeName", Singleton<UserDataManager>.Instance.UserInfoData.Name);
        }

        #region login and loading
        public void SendBeginMainLoading()
        {
            Log("BeginMainLoading", string.Empty);
        }

        public void SendFinishMainLoading(float time)
        {
            Log("FinishMainLoading", "time:" + time);
        }

        public void SendBeginEnterMap()
        {
            Log("BeginEnterMap", string.Empty);
        }

        public void SendFinishEnterMap()
        {
            Log("FinishEnterMap", string.Empty);
        }

        /// <summary>
        /// The log line uses the stored m_UserId, which is still empty if SetUserId has not taken
        /// an id. The command instead reads the UDID and the current level index directly from
        /// UserDataManager.
        /// </summary>
        public void SendLoginEvent()
        {
            Log("Login", m_UserId);
            LoginBICmd cmd = new LoginBICmd();
            cmd.UDID = Singleton<UserDataManager>.Instance.UserInfoData.UDID;
            cmd.Level = Singleton<UserDataManager>.Instance.UserLevelData.CurrentLevelIndex;
            cmd.CID = GetCID();
            cmd.SCID = GetSCID();
            NetworkManager.Instance.Send(cmd);
        }
        #endregion

        #region level
        /// <summary>
        /// Level events read GameManager.CurrentLevel at the moment of the call, so they must be
        /// sent while that level is still current.
        /// </summary>
        public void SendLevelStartEvent()
        {
            Log("LevelStart", "level:" + Singleton<GameManager>.Instance.CurrentLevel);
        }

        public void SendFirstStartLevel()
        {
            Log("FirstStartLevel", "level:" + Singleton<GameManager>.Instance.CurrentLevel);
        }

        public void SendFirstFinishLevel(int star)
        {
            Log("FirstFinishLevel", "level:" + Singleton<GameManager>.Instance.CurrentLevel + ",star:" + star);
        }

        public void SendFirstFaillLevel()
        {
            Log("FirstFailLevel", "level:" + Singleton<GameManager>.Instance.CurrentLevel);
        }

        public void SendLevelRestartEvent()
        {
            Log("LevelRestart", "level:" + Singleton<GameManager>.Instance.CurrentLevel);
        }

        public void SendLevelQuitEvent()
        {
            Log("LevelQuit", "level:" + Singleton<GameManager>.Instance.CurrentLevel);
        }

        public void SendLevelEndStateEvent(GameEndType type, int score, int star, UserItemData randomReward)
        {
            // ItemText turns a null reward into "none". For example, level 5 with 3 stars and
            // reward item 101 with count 2 logs "level:5,...,star:3,reward:101x2".
            Log("LevelEnd", string.Format("level:{0},type:{1},score:{2},star:{3},reward:{4}", Singleton<GameManager>.Instance.CurrentLevel, type, score, star, ItemText(randomReward)));
        }

        public void SendMaxLevelProcesssEvent(int levelId)
        {
            Log("MaxLevelProcess", "level:" + levelId);
        }

        public void SendLevelSweepEvent(int levelId)
        {
            Log("LevelSweep", "level:" + levelId);
        }

        public void SendBuyTimeEvent(string levelKind, int cost)
        {
            Log("BuyTime", levelKind + ",cost:" + cost);
        }

        public void SendBuyItemInBattleEvent(RefreshLimitArg arg, int price)
        {
            Log("BuyItemInBattle", string.Format("type:{0},count:{1},price:{2}", arg.type, arg.count, price));
        }

        public void SendUseBattleItemEvent(int itemId)
        {
            Log("UseBattleItem", "item:" + itemId);
        }
        #endregion

        #region wanted and weekly battle
        public void SendWantedStart()
        {
            Log("WantedStart", string.Empty);
        }

        /// <summary>
        /// isShared is an int and is logged exactly as given.
        /// </summary>
        public void SendWantedComplete(int beatIndex, int score, int isShared, List<UserItemData> rewards)
        {
            Log("WantedComplete", string.Format("beat:{0},score:{1},shared:{2},reward:{3}", beatIndex, score, isShared, ItemText(rewards)));
        }

        public void SendWeeklyStarEvent()
        {
            Log("WeeklyStart", string.Empty);
        }

        public void SendWeeklyCompleteEvent(int collect, int score, int isShared)
        {
            Log("WeeklyComplete", string.Format("collect:{0},score:{1},shared:{2}", collect, score, isShared));
        }

        public void SendWeeklyGetRewardEvent(int itemId)
        {
            Log("WeeklyGetReward", "item:" + itemId);
        }
        #endregion

        #region tutorial
        public void SendStartTutorial(int tutorialId, int stepCount)
        {
            Log("StartTutorial", string.Format("id:{0},steps:{1}", tutorialId, stepCount));
        }

        public void SendSkipTutorial(int tutorialId, int stepCount, int step)
        {
            Log("SkipTutorial", string.Format("id:{0},steps:{1},at:{2}", tutorialId, stepCount, step));
        }

        public void SendEndTutorial(int tutorialId, int stepCount)
        {
            Log("EndTutorial", string.Format("id:{0},steps:{1}", tutorialId, stepCount));
        }
        #endregion

        #region store and charge
        public void SendChargeRequestEvent(string orderId, string productName)
        {
            Log("ChargeRequest", "order:" + orderId + ",product:" + productName);
        }

        /// <summary>
        /// Besides the log line, this reports the purchase to the BI server together with the
        /// user's current level index.
        /// </summary>
        public void SendChargeSuccessEvent(string productName, int price)
        {
            Log("ChargeSuccess", "product:" + productName + ",price:" + price);
            PurchaseBICmd cmd = new PurchaseBICmd();
            cmd.PurchaseType = productName;
            cmd.PurchaseNum = price;
            // GetOrderId returns the key of the first ChargeOrderDic entry whose value equals this
            // product name. If two orders share a product name, the one reported follows the
            // dictionary's enumeration order. If none matches, the order id is empty.
            cmd.OrderId = GetOrderId(productName);
            cmd.UDID = Singleton<UserDataManager>.Instance.UserInfoData.UDID;
            cmd.CID = GetCID();
            cmd.SCID = GetSCID();
            cmd.Level = Singleton<UserDataManager>.Instance.UserLevelData.CurrentLevelIndex;
            NetworkManager.Instance.Send(cmd);
        }

        public void SendBuyItemEvent(string from, StoreType type, int itemId, int count, ObscuredInt totalPrice)
        {
            // The ObscuredInt is cast to int so the price is formatted as a plain number.
            Log("BuyItem", string.Format("from:{0},store:{1},item:{2},count:{3},price:{4}", from, type, itemId, count, (int)totalPrice));
        }

        public void SendBuyCashItemEvent(string from, StoreType type, int itemId, int count, ObscuredInt totalPrice)
        {
            Log("BuyCashItem", string.Format("from:{0},store:{1},item:{2},count:{3},price:{4}", from, type, itemId, count, (int)totalPrice));
        }

        public void SendBuyAllEnergyEvent(int cost)
        {
            Log("BuyAllEnergy", "cost:" + cost);
        }

        public void SendUseEnergyItemEvent(int itemId)
        {
            Log("UseEnergyItem", "item:" + itemId);
        }

        public void SendCompoundItemEvent(int itemId, int cost)
        {
            Log("CompoundItem", "item:" + itemId + ",cost:" + cost);
        }

        public void SendAd(string adType, int state)
        {
            Log("Ad", adType + ",state:" + state);
        }
        #endregion

        #region call store and divination
        public void SendCallStoreCallOneEvent(UserItemData item, int cost)
        {
            Log("CallStoreCallOne", ItemText(item) + ",cost:" + cost);
        }

        /// <summary>
        /// Only each entry's m_ItemData is logged. The entries are copied into a UserItemData list
        /// so the shared list overload of ItemText can format them. An empty input list logs
        /// "none".
        /// </summary>
        public void SendCallStoreCallTenEvent(List<CallStoreItemData> items, int cost)
        {
            List<UserItemData> list = new List<UserItemData>();
            for (int i = 0; i < items.Count; i++)
            {
                list.Add(items[i].m_ItemData);
            }
            Log("CallStoreCallTen", ItemText(list) + ",cost:" + cost);
        }

        public void SendDivinationCallEvent(UserItemData item, int cost)
        {
            Log("DivinationCall", ItemText(item) + ",cost:" + cost);
        }

        public void SendBuyDivinationCallCardEvent(int cost)
        {
            Log("BuyDivinationCallCard", "cost:" + cost);
        }

        public void SendDivinationExchangeEvent(List<UserItemData> items, int count)
        {
            Log("DivinationExchange", ItemText(items) + ",count:" + count);
        }
        #endregion

        #region heroes
        public void SendCharLvUpEvent(BlockType block, ObscuredInt learnMin, int cost)
        {
            // learnMin is cast from ObscuredInt to int before formatting.
            Log("CharLvUp", string.Format("block:{0},min:{1},cost:{2}", block, (int)learnMin, cost));
        }

        public void SendQuickCompleteEvent(BlockType block, ObscuredInt learnMin, int cost, double usedMin)
        {
            // usedMin is a double and is written with default formatting, so fractional minutes
            // keep their decimals.
            Log("QuickComplete", string.Format("block:{0},min:{1},cost:{2},used:{3}", block, (int)learnMin, cost, usedMin));
        }

        public void SendGetLvUpRewardEvent(UserItemData item)
        {
            Log("GetLvUpReward", ItemText(item));
        }

        public void SendGetLearnRewardEvent(UserItemData item)
        {
            Log("GetLearnReward", ItemText(item));
        }

        public void SendGetCharRewardEvent(int rewardId)
        {
            Log("GetCharReward", "reward:" + rewardId);
        }

        public void SendStarQuestGetEvent(int rewardId)
        {
            Log("StarQuestGet", "reward:" + rewardId);
        }
        #endregion

        #region actives
        /// <summary>
        /// GetActiveReward has two overloads, one for a list of rewards and one for a single
        /// reward. Both log under the same event name, with the active type before the item text.
        /// </summary>
        public void SendGetActiveReward(ActiveType type, List<UserItemData> rewards)
        {
            Log("GetActiveReward", type + "," + ItemText(rewards));
        }

        public void SendGetActiveReward(ActiveType type, UserItemData reward)
        {
            Log("GetActiveReward", type + "," + ItemText(reward));
        }

        /// <summary>
        /// This method uses a separate event name and logs an id instead of items.
        /// </summary>
        public void SendGetActiveRewardEvent(ActiveType type, int id)
        {
            Log("GetActiveRewardEvent", type + ",id:" + id);
        }
        #endregion

        #region world tree
        public void SendWorldTreeUseSeedEvent(int seedId)
        {
            Log("WorldTreeUseSeed", "seed:" + seedId);
        }

        public void SendWorldTreeGetFruitEvent(int fruitId, UserItemData reward)
        {
            Log("WorldTreeGetFruit", "fruit:" + fruitId + "," + ItemText(reward));
        }

        public void SendWorldTreeQuickComplete(int fruitId, int cost)
        {
            Log("WorldTreeQuickComplete", "fruit:" + fruitId + ",cost:" + cost);
        }

        public void SendWorldTreeDeleteEvent(int fruitId)
        {
            Log("WorldTreeDelete", "fruit:" + fruitId);
        }

        public void SendWorldTreeMingFruitEvent(int rewardId)
        {
            Log("WorldTreeMingFruit", "reward:" + rewardId);
        }
        #endregion

        /// <summary>
        /// Every event goes through here. The line reads "[Analysis] name value", or "[Analysis(not
        /// init)] name value" before InitAnalysis; for example, "[Analysis] LevelQuit level:3".
        /// </summary>
        private void Log(string eventName, string value)
        {
            GameDebug.Log(string.Format("[Analysis{0}] {1} {2}", m_Init ? string.Empty : "(not init)", eventName, value));
        }

        /// <summary>
        /// ItemId and Count are both cast to int and joined with 'x'; for example, item 2001 with
        /// count 5 gives "2001x5". A null item gives "none".
        /// </summary>
        private static string ItemText(UserItemData item)
        {
            if (item == null)
            {
                return "none";
            }
            return (int)item.ItemId + "x" + (int)item.Count;
        }

        /// <summary>
        /// A null or empty list gives "none". Otherwise the entries are joined with ';'; for
        /// example, [2001x5, 3002x1] gives "2001x5;3002x1". A null entry inside the list shows as
        /// "none" through the single-item overload.
        /// </summary>
        private static string ItemText(List<UserItemData> items)
        {
            if (items == null || items.Count == 0)
            {
                return "none";
            }
            StringBuilder text = new StringBuilder();
            for (int i = 0; i < items.Count; i++)
            {
                if (i > 0)
                {
                    text.Append(';');
                }
                text.Append(ItemText(items[i]));
            }
            return text.ToString();
        }

        /// <summary>
        /// CID is the ToString text of the channel type reported by PlatFormManager.
        /// </summary>
        private static string GetCID()
        {
            return Singleton<PlatFormManager>.Instance.GetChannelType().ToString();
        }

        /// <summary>
        /// SCID is the ToString text of the user's Socialtype.
        /// </summary>
        private static string GetSCID()
        {
            return Singleton<UserDataManager>.Instance.UserInfoData.Socialtype.ToString();
        }

        /// <summary>
        /// This is a reverse lookup: ChargeOrderDic values are matched against the product name,
        /// and the matching entry's key is returned as the order id. The loop ends at the first
        /// match, and an empty string is returned when nothing matches.
        /// </summary>
        private static string GetOrderId(string productName)
        {
            foreach (KeyValuePair<string, string> keyvalue in Singleton<PlatFormManager>.Instance.ChargeOrderDic)
            {
                if (keyvalue.Value == productName)
                {
                    return keyvalue.Key;
                }
            }
            return string.Empty;
        }
    }
}
