/*
 * Keeps a player's currency balances, energy, claimed-reward records and pending payment orders,
 * and converts them to and from a JsonObject. ReadFromFile resets all state, loads each key it
 * knows, then converts sign-in records stored in an older layout into the day-based layout.
 * WriteToFile writes the same keys back. The sign-in query methods check lazily whether the month
 * has changed since the last recorded sign-in and clear the monthly lists when it has. Pending
 * order ids are capped in count and, while the device has network reach, are resent for server
 * checks, with entries more than 48 hours from now dropped.
 */
using System;
using System.Collections.Generic;
using PelviRio;
using CodeStage.AntiCheat.ObscuredTypes;
using Facebook.Unity;
using SimpleJson;
using UnityEngine;

namespace Garvibex
{
	/// <summary>
	/// Implements IUserData with fields of the Anti-Cheat Toolkit's Obscured types, which hold
	/// their values encrypted in memory and convert implicitly to and from plain int, string and
	/// bool. WriteToFile therefore casts them back to plain types before adding them to JSON. Many
	/// mutators save the currency data through UserDataManager at once, but the plain Add* balance
	/// methods do not write to storage.
	/// </summary>
	public class UserCurrencyData : IUserData
	{
        /// <summary>
        /// Cap used by DelOverOrder. The trim runs before each new id is appended, so the list can
        /// hold 6 entries right after AddUnCheckOrderId: 5 kept plus the new one.
        /// </summary>
        const int m_UnCheckOrderMaxSize = 5;
        /// <summary>
        /// Timestamp string from TimeManager marking the last free call. When it is null or empty,
        /// IsFreeCallReady reports ready and GetFreeCallLeftTime returns a zero span.
        /// </summary>
        private ObscuredString m_FreeCallTime;
        private ObscuredInt m_energy = 0;

        public ObscuredInt Energy { get { return m_energy; } }

        private ObscuredInt m_coin = 0;

        public ObscuredInt Coin { get { return m_coin; } }

        private ObscuredInt m_cash = 0;

        public ObscuredInt Cash { get { return m_cash; } }


        private ObscuredInt m_DiCash = 0;

        public ObscuredInt DiCash { get { return m_DiCash; } }


        private ObscuredInt m_Diamond = 0;

        public ObscuredInt Diamond { get { return m_Diamond; } }

        /// <summary>
        /// Defaults to "0", and ClearData restores that value.
        /// </summary>
        private ObscuredString m_LastNoticeId = "0";

        public ObscuredString LastNoticeId { get { return m_LastNoticeId; } set { m_LastNoticeId = value; } }

        /// <summary>
        /// Level key looked up in EnergyLvDataManager by GetMaxEnergy. It starts at 1, and
        /// ClearData resets it to 1.
        /// </summary>
        private ObscuredInt m_EnergyLv = 1;

        public ObscuredInt EnergyLv { get { return m_EnergyLv; } set { m_EnergyLv = value; } }



        /// <summary>
        /// Ids of claimed rewards. GetCharReward adds an id only once, so the analytics event is
        /// sent only on the first claim.
        /// </summary>
        private List<ObscuredInt> m_HadGetCharReward = new List<ObscuredInt>();

        private List<ObscuredInt> m_HadGetStarReward = new List<ObscuredInt>();

        #region 签到
        /// <summary>
        /// The three slot lists (first, second, third sign of a day) store the day of the month
        /// plus 1000. For example, signing on the 7th is stored as 1007. CheckSign clears them when
        /// the month changes.
        /// </summary>
        private List<ObscuredInt> m_HadGetFirSignReward = new List<ObscuredInt>();

        private List<ObscuredInt> m_HadGetSecSignReward = new List<ObscuredInt>();

        private List<ObscuredInt> m_HadGetThiSignReward = new List<ObscuredInt>();

        /// <summary>
        /// Holds TotalSignData ids without the 1000 offset. It is cleared together with the slot
        /// lists on a month change.
        /// </summary>
        private List<ObscuredInt> m_HadGetTotalSignReward = new List<ObscuredInt>();

        /// <summary>
        /// Seven-day and special-login ids are stored raw, and CheckSign never clears them.
        /// </summary>
        private List<ObscuredInt> m_HadGetSevenDayReward = new List<ObscuredInt>();

        private List<ObscuredInt> m_HadGetSpeLoginReward = new List<ObscuredInt>();
        #endregion

        /// <summary>
        /// Product ids whose first charge has been used. IsFirstCharge returns true while an id is
        /// absent from this list.
        /// </summary>
        private List<ObscuredInt> m_HadGetFirstCharge = new List<ObscuredInt>();

        //充值活动
        private Dictionary<ObscuredInt, ObscuredInt> m_ReChargeActiveDic = new Dictionary<ObscuredInt, ObscuredInt>();

        /// <summary>
        /// Ids of claimed rewards from the recharge activity. Each id is added at most once.
        /// </summary>
        private List<ObscuredInt> m_HadGetChargeActiveReward = new List<ObscuredInt>();


        /// <summary>
        /// Redeemed code strings. m_HadGetCodeGroup records the group of each redeemed code
        /// separately, so IsCodeGroupGet can answer per group.
        /// </summary>
        private List<ObscuredString> m_HadGetCodeReward = new List<ObscuredString>();

        private List<ObscuredInt> m_HadGetCodeGroup = new List<ObscuredInt>();


        /// <summary>
        /// One-time purchase flags. They are set to true by OneRMBHadBuy and SixRMBHadBuy, and only
        /// ClearData resets them.
        /// </summary>
        private ObscuredBool m_HadBuyOneRMBBuy = false;

        private ObscuredBool m_HadBuySixRMBBuy = false;






        /// <summary>
        /// JSON keys shared by ReadFromFile and WriteToFile. Renaming one means saves written
        /// earlier no longer load that value.
        /// </summary>
        private static readonly ObscuredString ENERGYKEY = "energy";
        private static readonly ObscuredString COINKEY = "coin";
        private static readonly ObscuredString CASHKEY = "cash";
        private static readonly ObscuredString DICASHKEY = "dicash";
        private static readonly ObscuredString DIAMONDKEY = "diamond";
        private static readonly ObscuredString LASTNOTICEID = "lastnoticeid";
        private static readonly ObscuredString ENERGYLVKEY = "energylv";
        private static readonly ObscuredString HADGETREWARDKEY = "charreward";
        private static readonly ObscuredString STARREWARDKEY = "starreward";
        private static readonly ObscuredString FIRSIGNREWARDKEY = "firstsign";
        private static readonly ObscuredString SECSIGNREWARDKEY = "secondsign";
        private static readonly ObscuredString THISIGNREWARDKEY = "thirdsign";
        private static readonly ObscuredString TOTALSIGNREWARDKEY = "totalsign";
        private static readonly ObscuredString SEVENDAYREWARDKEY = "sevendayreward";
        private static readonly ObscuredString SPELOGINREWARDKEY = "spelogin";

        private static readonly ObscuredString FIRSTCHARGEKEY = "firstcharge";
        private static readonly ObscuredString RECHARGEACTIVECOUNTKEY = "rechargecount";
        private static readonly ObscuredString RECHARGEACTIVEGETKEY = "rechargeactget";

        private static readonly ObscuredString CODEREWARDKEY = "codereward";
        private static readonly ObscuredString CODEGROUPKEY = "codegroup";

        /// <summary>
        /// Pending order ids awaiting server confirmation. Entries made by AddIAPUnCheckOrderId
        /// have the form receipt-productid-timestamp. The IAP methods only act on entries that
        /// split into exactly three parts on '-'.
        /// </summary>
        private List<ObscuredString> m_UnCheckOrderId=new List<ObscuredString>();

        private static readonly ObscuredString FREECALLTIMEKEY = "freecall";
        private static readonly ObscuredString HADBUYONERMBBUYKEY = "onermb";
        private static readonly ObscuredString HADBUYSIXRMBBUYKEY = "sixrmb";
        private static readonly ObscuredString UNCHECKORDERKEY = "order";

        /// <summary>
        /// Persisted under the key "cc". ClearData resets it to 0.
        /// </summary>
        private ObscuredInt m_CallOneCount = 0;

        public int CallOneCount
        {
            get { return m_CallOneCount; }
            set { m_CallOneCount = value; }
        }

        /// <summary>
        /// SMS purchases queued locally. CheckSMSPayOrder uploads all of them once the network is
        /// reachable and then clears the queue.
        /// </summary>
        private List<SMSPayOrder> m_SMSPayORDER = new List<SMSPayOrder>();

        private static readonly ObscuredString CALLONECOUNTKEY = "cc";
        private static readonly ObscuredString SMSPAYORDERKEY = "sms";
        private static readonly ObscuredString HADSIGNTIMEKEY = "lst";

        /// <summary>
        /// Timestamp of the latest sign-in claim, used by CheckSign to detect a month change. When
        /// it is empty, CheckSign stamps the current time.
        /// </summary>
        private ObscuredString m_HadSignLastTime = string.Empty;

        private static readonly ObscuredString UNLIMITENERGYKEY = "unl";

        /// <summary>
        /// Timestamp at which unlimited energy ends. An empty value means the effect is not active.
        /// </summary>
        private ObscuredString m_UnLimitEnergyTime = string.Empty;

        /// <summary>
        /// Returns the current coin balance.
        /// </summary>
        public int Progress
        {
            get { return (int)m_coin; }
        }
        /// <summary>
        /// Calls ClearData first so every field is at its default and every collection is empty
        /// before loading. CheckOldVersionData must run after the three sign slot lists and the
        /// total list are loaded, because it inspects and rewrites them. The method always returns
        /// true.
        /// </summary>
        public bool ReadFromFile(JsonObject data)
        {
            ClearData();
            JsonUtility.TryGetInt(data, ENERGYKEY, out m_energy);
            JsonUtility.TryGetInt(data, COINKEY, out m_coin);
            JsonUtility.TryGetInt(data, CASHKEY, out m_cash);
            JsonUtility.TryGetInt(data, DICASHKEY, out m_DiCash);
            JsonUtility.TryGetInt(data, DIAMONDKEY, out m_Diamond);
            JsonUtility.TryGetString(data, LASTNOTICEID, out m_LastNoticeId);
            JsonUtility.TryGetInt(data, ENERGYLVKEY, out m_EnergyLv);
            JsonUtility.TryGetString(data, FREECALLTIMEKEY, out m_FreeCallTime);
            JsonUtility.TryGetBool(data, HADBUYONERMBBUYKEY, out m_HadBuyOneRMBBuy);
            JsonUtility.TryGetBool(data, HADBUYSIXRMBBUYKEY, out m_HadBuySixRMBBuy);
            JsonUtility.TryGetInt(data, CALLONECOUNTKEY, out m_CallOneCount);
            JsonUtility.TryGetString(data, HADSIGNTIMEKEY, out m_HadSignLastTime);
            JsonUtility.TryGetString(data, UNLIMITENERGYKEY, out m_UnLimitEnergyTime);
            JsonUtility.AnalysisIntList(data, HADGETREWARDKEY, m_HadGetCharReward);
            JsonUtility.AnalysisIntList(data, STARREWARDKEY, m_HadGetStarReward);

            JsonUtility.AnalysisIntList(data, FIRSIGNREWARDKEY, m_HadGetFirSignReward);
            JsonUtility.AnalysisIntList(data, SECSIGNREWARDKEY, m_HadGetSecSignReward);
            JsonUtility.AnalysisIntList(data, THISIGNREWARDKEY, m_HadGetThiSignReward);
            JsonUtility.AnalysisIntList(data, TOTALSIGNREWARDKEY, m_HadGetTotalSignReward);
            JsonUtility.AnalysisIntList(data, SEVENDAYREWARDKEY, m_HadGetSevenDayReward);
            JsonUtility.AnalysisIntList(data, SPELOGINREWARDKEY, m_HadGetSpeLoginReward);

            JsonUtility.AnalysisIntList(data, FIRSTCHARGEKEY, m_HadGetFirstCharge);
            JsonUtility.AnalysisIntDic(data, RECHARGEACTIVECOUNTKEY, m_ReChargeActiveDic);
            JsonUtility.AnalysisIntList(data, RECHARGEACTIVEGETKEY, m_HadGetChargeActiveReward);


            JsonUtility.AnalysisStringList(data, CODEREWARDKEY, m_HadGetCodeReward);
            JsonUtility.AnalysisIntList(data, CODEGROUPKEY, m_HadGetCodeGroup);

            JsonUtility.AnalysisStringList(data, UNCHECKORDERKEY, m_UnCheckOrderId);

            JsonUtility.AnalysisTList<SMSPayOrder>(data, SMSPAYORDERKEY, m_SMSPayORDER);

            CheckOldVersionData();

            return true;
        }


        /// <summary>
        /// 老版本数据签到相关的数据结构不一样，天数以为sign表的key进行储存，
        /// 但现在存了日期所以需要转化一下，如果老版本的签到结果可兼容了
        /// </summary>
        private void CheckOldVersionData()
        {

            // Picks the first stored value of the first non-empty slot list, checking First, then
            // Second, then Third. If all three lists are empty, signid stays 0 and GetData(0)
            // decides the outcome.
            int signid = 0;
            if (m_HadGetFirSignReward.Count > 0)
            {
                signid = (int)m_HadGetFirSignReward[0];
            }
            else if (m_HadGetSecSignReward.Count > 0)
            {
                signid = (int)m_HadGetSecSignReward[0];
            }
            else if (m_HadGetThiSignReward.Count > 0)
            {
                signid = (int)m_HadGetThiSignReward[0];
            }

            // A hit in the sign table means the stored values are old sign-table keys rather than
            // day+1000 values. The check therefore depends on values such as 1007 not being keys
            // that SignDataManager finds.
            SignData datacheck = SignDataManager.Instance.GetData(signid);
            if (datacheck != null)
            {
                GameDebug.LogError("Analysis Old Sign Data");
                AnalysisOldSignData(m_HadGetFirSignReward);
                AnalysisOldSignData(m_HadGetSecSignReward);
                AnalysisOldSignData(m_HadGetThiSignReward);
                AnalysisOldTotalSignData();
            }

        }

        /// <summary>
        /// Rewrites a slot list in place. Each old sign-table id becomes its entry's day of the
        /// month plus 1000, for example an entry dated the 3rd of the current month becomes 1003.
        /// Ids that are not found, or whose date falls in another month, are dropped. Clearing and
        /// refilling the list keeps the field's list object the same.
        /// </summary>
        private void AnalysisOldSignData(List<ObscuredInt> signdata)
        {
            DateTime timenow=TimeManager.Instance.GetTimeNow();
            List<ObscuredInt> removelist=new List<ObscuredInt>();
            for (int i = 0; i < signdata.Count; i++)
            {

                SignData datacheck = SignDataManager.Instance.GetData(signdata[i]);
                if (datacheck != null&&GameUtility.IsDateSameMonth(datacheck.DateTime,timenow))
                {
                    removelist.Add(datacheck.DateTime.Day+1000);
                }
            }
            signdata.Clear();
            signdata.AddRange(removelist);
            removelist.Clear();
        }

        /// <summary>
        /// For each stored id whose TotalSignData falls in the current month, finds the first entry
        /// from GetAllDataInMonth with the same NeedCount and stores that entry's Id instead.
        /// Stored ids with no match, or from another month, are dropped.
        /// </summary>
        private void AnalysisOldTotalSignData()
        {
            DateTime timenow=TimeManager.Instance.GetTimeNow();
            List<ObscuredInt> removelist=new List<ObscuredInt>();
            List<TotalSignData> alllist = TotalSignDataManager.Instance.GetAllDataInMonth();
            for (int i = 0; i < m_HadGetTotalSignReward.Count; i++)
            {
                TotalSignData datacheck = TotalSignDataManager.Instance.GetData(m_HadGetTotalSignReward[i]);
                if (datacheck != null && GameUtility.IsDateSameMonth(datacheck.DateTime,timenow))
                {
                    for (int j = 0; j < alllist.Count; j++)
                    {
                        if (alllist[j].NeedCount==datacheck.NeedCount)
                        {
                            removelist.Add(alllist[j].Id);
                            break;
                        }
                    }
                }
            }
            m_HadGetTotalSignReward.Clear();
            m_HadGetTotalSignReward.AddRange(removelist);
            removelist.Clear();
        }

        /// <summary>
        /// Adds each value under its key with JsonObject.Add, so it expects a data object that does
        /// not already hold these keys. Obscured values are cast to plain int, string or bool
        /// first.
        /// </summary>
        public void WriteToFile(JsonObject data)
        {
            data.Add(ENERGYKEY.ToString(), (int)m_energy);
            data.Add(COINKEY.ToString(), (int)m_coin);
            data.Add(CASHKEY.ToString(), (int)m_cash);
            data.Add(DICASHKEY.ToString(), (int)m_DiCash);
            data.Add(DIAMONDKEY.ToString(), (int)m_Diamond);
            data.Add(LASTNOTICEID.ToString(), (string)m_LastNoticeId);
            data.Add(ENERGYLVKEY.ToString(), (int)m_EnergyLv);
            data.Add(FREECALLTIMEKEY.ToString(), (string)m_FreeCallTime);
            data.Add(HADBUYONERMBBUYKEY.ToString(), (bool)m_HadBuyOneRMBBuy);
            data.Add(HADBUYSIXRMBBUYKEY.ToString(), (bool)m_HadBuySixRMBBuy);
            data.Add(CALLONECOUNTKEY.ToString(), (int)m_CallOneCount);
            data.Add(HADSIGNTIMEKEY.ToString(), (string)m_HadSignLastTime);
            data.Add(UNLIMITENERGYKEY.ToString(), (string)m_UnLimitEnergyTime);
            // Collection entries pass the ObscuredString key straight to Add, relying on its
            // implicit conversion to string. The collections themselves are converted by the
            // JsonUtility helpers.
            data.Add(HADGETREWARDKEY, JsonUtility.AddListToJsonArray(m_HadGetCharReward));
            data.Add(STARREWARDKEY, JsonUtility.AddListToJsonArray(m_HadGetStarReward));

            data.Add(FIRSIGNREWARDKEY, JsonUtility.AddListToJsonArray(m_HadGetFirSignReward));
            data.Add(SECSIGNREWARDKEY, JsonUtility.AddListToJsonArray(m_HadGetSecSignReward));
            data.Add(THISIGNREWARDKEY, JsonUtility.AddListToJsonArray(m_HadGetThiSignReward));
            data.Add(TOTALSIGNREWARDKEY, JsonUtility.AddListToJsonArray(m_HadGetTotalSignReward));
            data.Add(SEVENDAYREWARDKEY, JsonUtility.AddListToJsonArray(m_HadGetSevenDayReward));
            data.Add(SPELOGINREWARDKEY, JsonUtility.AddListToJsonArray(m_HadGetSpeLoginReward));

            data.Add(FIRSTCHARGEKEY, JsonUtility.AddListToJsonArray(m_HadGetFirstCharge));
            data.Add(RECHARGEACTIVECOUNTKEY, JsonUtility.AddDicToJsonObject(m_ReChargeActiveDic));
            data.Add(RECHARGEACTIVEGETKEY, JsonUtility.AddListToJsonArray(m_HadGetChargeActiveReward));

            data.Add(CODEREWARDKEY, JsonUtility.AddListToJsonArray(m_HadGetCodeReward));
            data.Add(CODEGROUPKEY, JsonUtility.AddListToJsonArray(m_HadGetCodeGroup));

            data.Add(UNCHECKORDERKEY, JsonUtility.AddListToJsonArray(m_UnCheckOrderId));

            data.Add(SMSPAYORDERKEY, JsonUtility.AddTListToJsonArray<SMSPayOrder>(m_SMSPayORDER));
        }

        /// <summary>
        /// Restores the same defaults as the field initializers: balances 0, LastNoticeId "0",
        /// EnergyLv 1. It also sets the free-call and sign-in stamps to empty. An empty
        /// m_FreeCallTime makes IsFreeCallReady return true.
        /// </summary>
        public void ClearData()
        {
            m_energy = 0;
            m_coin = 0;
            m_cash = 0;
            m_DiCash = 0;
            m_Diamond = 0;
            m_LastNoticeId = "0";
            m_EnergyLv = 1;

            m_HadGetCharReward.Clear();
            m_HadGetStarReward.Clear();
            m_HadGetFirSignReward.Clear();
            m_HadGetSecSignReward.Clear();
            m_HadGetThiSignReward.Clear();
            m_HadGetTotalSignReward.Clear();
            m_HadGetSevenDayReward.Clear();
            m_HadGetSpeLoginReward.Clear();
            m_HadGetFirstCharge.Clear();
            m_ReChargeActiveDic.Clear();
            m_HadGetChargeActiveReward.Clear();
            m_HadGetCodeReward.Clear();
            m_HadGetCodeGroup.Clear();
            m_FreeCallTime = string.Empty;
            m_HadBuyOneRMBBuy = false;
            m_HadBuySixRMBBuy = false;
            m_UnCheckOrderId.Clear();
            m_CallOneCount = 0;
            m_SMSPayORDER.Clear();

            m_HadSignLastTime = string.Empty;
            m_UnLimitEnergyTime = string.Empty;
        }


        /// <summary>
        /// Fills energy to the maximum for the current m_EnergyLv, so the level must already be
        /// set. It then starts the free-call cooldown at the current time, so a fresh profile's
        /// first free call waits FreeCallTime hours.
        /// </summary>
        public void SetDefaultValue()
        {
            m_energy = GetMaxEnergy();

            m_FreeCallTime = TimeManager.Instance.GetTimeNowStamp();
        }

        #region charreward

        public bool IsCharRewardHadGet(int id)
        {
            return m_HadGetCharReward.Contains(id);
        }

        /// <summary>
        /// Records the id only if it is new, and sends the analytics event only for a first claim.
        /// </summary>
        public void GetCharReward(int rewardid)
        {
            if (!m_HadGetCharReward.Contains(rewardid))
            {
                m_HadGetCharReward.Add(rewardid);
                GameAnalysisManager.Instance.SendGetCharRewardEvent(rewardid);
            }
        }
        #endregion

        #region starreward

        /// <summary>
        /// Same once-only rule as GetCharReward, with its own analytics event.
        /// </summary>
        public void GetStarReward(int rewardid)
        {
            if (!m_HadGetStarReward.Contains(rewardid))
            {
                m_HadGetStarReward.Add(rewardid);
                GameAnalysisManager.Instance.SendStarQuestGetEvent(rewardid);
            }
        }

        public bool IsStarRewardHadGet(int id)
        {
            return m_HadGetStarReward.Contains(id);
        }

        /// <summary>
        /// Number of distinct star rewards claimed, because GetStarReward never adds duplicates.
        /// </summary>
        public int GetStarRewardCount()
        {
            return m_HadGetStarReward.Count;
        }
        #endregion

        #region signreward



        /// <summary>
        /// Both branches that change state save the currency data at once. GetSignReward restamps
        /// m_HadSignLastTime on every new slot claim, so the month comparison uses the latest
        /// claim. For example, a stamp from March read in April clears the slot lists and the total
        /// list and restamps to now. The seven-day and special-login lists are left as they are.
        /// </summary>
        private void CheckSign()
        {
            //数据不存在			记录签到时间
            //签到记录月份和现在月份不一样	清空签到记录
            //月份一样不处理					
            if (string.IsNullOrEmpty(m_HadSignLastTime))
            {
                m_HadSignLastTime = TimeManager.Instance.GetTimeNowStamp();
                UserDataManager.Instance.WriterToFile(UserDataType.CurrencyData);
            }
            else
            {
                DateTime lastsigntime = TimeManager.Instance.GetTime(m_HadSignLastTime);
                DateTime timenow = TimeManager.Instance.GetTimeNow();
                if (!GameUtility.IsDateSameMonth(lastsigntime, timenow))
                {
                    m_HadGetFirSignReward.Clear();
                    m_HadGetSecSignReward.Clear();
                    m_HadGetThiSignReward.Clear();
                    m_HadGetTotalSignReward.Clear();
                    m_HadSignLastTime = TimeManager.Instance.GetTimeNowStamp();
                    UserDataManager.Instance.WriterToFile(UserDataType.CurrencyData);
                }
            }
        }

        /// <summary>
        /// Runs CheckSign first, so data from a past month reads as unclaimed. Slot types look up
        /// the day plus 1000, for example id 9 checks 1009. Total, SevenDay and SpeLogin look up
        /// the raw id. Any other type returns false.
        /// </summary>
        public bool IsSignRewardGet(int id, UI.SignType type)
        {
            bool hadget = false;
            int getid = id +1000;
            CheckSign();
            switch (type)
            {
                case UI.SignType.First:
                    hadget = m_HadGetFirSignReward.Contains(getid);
                    break;
                case UI.SignType.Second:
                    hadget = m_HadGetSecSignReward.Contains(getid);
                    break;
                case UI.SignType.Third:
                    hadget = m_HadGetThiSignReward.Contains(getid);
                    break;
                case UI.SignType.Total:
                    hadget = m_HadGetTotalSignReward.Contains(id);
                    break;
                case UI.SignType.SevenDay:
                    hadget = m_HadGetSevenDayReward.Contains(id);
                    break;
                case UI.SignType.SpeLogin:
                    hadget = m_HadGetSpeLoginReward.Contains(id);
                    break;
            }

            return hadget;
        }

        /// <summary>
        /// Counts the distinct days signed in any slot this month by merging the three lists
        /// without duplicates. For example, First {1001, 1002}, Second {1002} and Third {1005} give
        /// 3.
        /// </summary>
        public int GetSignCountInMonth()
        {
            CheckSign();
            List<ObscuredInt> signlist = new List<ObscuredInt>();
            signlist.AddRange(m_HadGetFirSignReward);
            for (int j = 0; j < m_HadGetSecSignReward.Count; j++)
            {
                if (!signlist.Contains(m_HadGetSecSignReward[j]))
                {
                    signlist.Add(m_HadGetSecSignReward[j]);
                }
            }
            for (int j = 0; j < m_HadGetThiSignReward.Count; j++)
            {
                if (!signlist.Contains(m_HadGetThiSignReward[j]))
                {
                    signlist.Add(m_HadGetThiSignReward[j]);
                }
            }

            return signlist.Count;
        }
        /// <summary>
        /// Does not call CheckSign itself. Slot claims store the day plus 1000 and restamp the last
        /// sign time, while total claims store the raw id. None of these four cases saves here. For
        /// SevenDay and SpeLogin, the "today" flag on UserInfoData is set even when the id was
        /// already present, and the info data is saved only when a new id is added.
        /// </summary>
        public void GetSignReward(int id, UI.SignType type)
        {
            int getid =id + 1000;
            switch (type)
            {
                case UI.SignType.First:
                    if (!m_HadGetFirSignReward.Contains(getid))
                    {
                        m_HadGetFirSignReward.Add(getid);
                        m_HadSignLastTime = TimeManager.Instance.GetTimeNowStamp();
                    }
                    break;
                case UI.SignType.Second:
                    if (!m_HadGetSecSignReward.Contains(getid))
                    {
                        m_HadGetSecSignReward.Add(getid);
                        m_HadSignLastTime = TimeManager.Instance.GetTimeNowStamp();
                    }
                    break;
                case UI.SignType.Third:
                    if (!m_HadGetThiSignReward.Contains(getid))
                    {
                        m_HadGetThiSignReward.Add(getid);
                        m_HadSignLastTime = TimeManager.Instance.GetTimeNowStamp();
                    }
                    break;
                case UI.SignType.Total:
                    if (!m_HadGetTotalSignReward.Contains(id))
                    {
                        m_HadGetTotalSignReward.Add(id);
                    }
                    break;
                case UI.SignType.SevenDay:
                    UserDataManager.Instance.UserInfoData.HadGetSevenDayRewardToady = true;
                    if (!m_HadGetSevenDayReward.Contains(id))
                    {
                        m_HadGetSevenDayReward.Add(id);
                        UserDataManager.Instance.WriterToFile(UserDataType.InfoData);
                    }
                    break;
                case UI.SignType.SpeLogin:
                    UserDataManager.Instance.UserInfoData.HadGetSpeLoginRewardToady = true;
                    if (!m_HadGetSpeLoginReward.Contains(id))
                    {
                        m_HadGetSpeLoginReward.Add(id);
                        UserDataManager.Instance.WriterToFile(UserDataType.InfoData);
                    }
                    break;
            }
        }

        /// <summary>
        /// Returns true when the slot for the current hour has not yet been claimed today. Hours
        /// 0–11 map to First, 12–17 to Second and 18–23 to Third. For example, at 14:30 on the 9th
        /// it checks whether 1009 is in the Second list.
        /// </summary>
        public bool IsHadSign()
        {
            bool issign = false;
            CheckSign();
            DateTime timenow = TimeManager.Instance.GetTimeNow();
            if (timenow.Hour < 12)
            {
                if (!IsSignRewardGet(timenow.Day, UI.SignType.First))
                {
                    issign = true;
                }
            }
            else if (timenow.Hour >= 12 && timenow.Hour < 18)
            {
                if (!IsSignRewardGet(timenow.Day, UI.SignType.Second))
                {
                    issign = true;
                }
            }
            else if (timenow.Hour >= 18)
            {
                if (!IsSignRewardGet(timenow.Day, UI.SignType.Third))
                {
                    issign = true;
                }
            }
            return issign;
        }
        #endregion
        #region energy

        /// <summary>
        /// Returns 0 when no EnergyLvData row exists for the current level.
        /// </summary>
        public int GetMaxEnergy()
        {
            int maxenergy = 0;
            EnergyLvData lvdata = EnergyLvDataManager.Instance.GetData(m_EnergyLv);
            if (lvdata != null)
            {
                maxenergy = lvdata.MaxEnergy;
            }
            return maxenergy;
        }
        #endregion


        /// <summary>
        /// These Add methods accept negative counts to spend. The result is not clamped and is not
        /// saved here.
        /// </summary>
        public void AddCash(int count)
        {
            m_cash += count;
        }
        public void AddCoin(int count)
        {
            m_coin += count;
        }

        public void AddEnergy(int count)
        {
            m_energy+=count;
        }

        public void AddDivCash(int count)
        {
            m_DiCash += count;
        }

        public void AddDiamond(int count)
        {
            m_Diamond += count;
        }

        /// <summary>
        /// Converts diamonds to coins one for one. For example, 30 diamonds and 100 coins become
        /// 130 coins and 0 diamonds. It then saves and fires both refresh events so the UI updates.
        /// </summary>
        public void DiamondExChangeCoin()
        {
            m_coin += m_Diamond;
            m_Diamond = 0;
            UserDataManager.Instance.WriterToFile(UserDataType.CurrencyData);
            EventSystem.Instance.FireRefreshUserCurrencyEvent(this, null);
            EventSystem.Instance.FireRefreshDiamondEvent(this, null);
        }

        /// <summary>
        /// True once 7 or more seven-day ids are recorded.
        /// </summary>
        public bool HadSevenDayRewardAllGet()
        {
            bool allget = false;
            if (m_HadGetSevenDayReward.Count >= 7)
            {
                allget = true;
            }
            return allget;
        }

        /// <summary>
        /// Claimable only while fewer than 7 rewards are collected and today's flag on UserInfoData
        /// is not set.
        /// </summary>
        public bool IsSevenDayRewardCanGet()
        {
            bool cangetreward = false;
            if (!HadSevenDayRewardAllGet())
            {
                cangetreward = !UserDataManager.Instance.UserInfoData.HadGetSevenDayRewardToady;
            }
            return cangetreward;
        }

        /// <summary>
        /// Claimable only while the SpeLoginReward activity is open and today's flag on
        /// UserInfoData is not set.
        /// </summary>
        public bool IsSpeLoginRewardCanGet()
        {
            bool cangetreward = false;
            if (ActiveDataManager.Instance.IsActiveOpen(ActiveType.SpeLoginReward, false))
            {
                cangetreward = !UserDataManager.Instance.UserInfoData.HadGetSpeLoginRewardToady;
            }
            return cangetreward;
        }

        public void AddFirstCharge(int id)
        {
            if (!m_HadGetFirstCharge.Contains(id))
            {
                m_HadGetFirstCharge.Add(id);
            }
        }

        public bool IsFirstCharge(int id)
        {
            return !m_HadGetFirstCharge.Contains(id);
        }

        /// <summary>
        /// Accumulates a running total per id, and an id seen for the first time starts at count.
        /// For example, adding 6 and then 30 to the same id gives 36.
        /// </summary>
        public void AddChargeActiveCount(int id, int count)
        {
            if (m_ReChargeActiveDic.ContainsKey(id))
            {
                m_ReChargeActiveDic[id] += count;
            }
            else
            {
                m_ReChargeActiveDic[id] = count;
            }
        }

        /// <summary>
        /// Returns 0 for an id that has never been counted.
        /// </summary>
        public int GetChargeAcitveCount(int id)
        {
            int count = 0;
            if (m_ReChargeActiveDic.ContainsKey(id))
            {
                count = m_ReChargeActiveDic[id];
            }
            return count;
        }

        public void AddChargeActiveGet(int id)
        {
            if (!m_HadGetChargeActiveReward.Contains(id))
            {
                m_HadGetChargeActiveReward.Add(id);
            }
        }

        public bool IsChargeActiveGet(int id)
        {
            return m_HadGetChargeActiveReward.Contains(id);
        }

        public bool IsCodeRewardGet(string rewardcode)
        {
            return m_HadGetCodeReward.Contains(rewardcode);
        }

        public bool IsCodeGroupGet(int group)
        {
            return m_HadGetCodeGroup.Contains(group);
        }

        /// <summary>
        /// Records the code and its group independently, each at most once. A second code from the
        /// same group therefore adds only the code.
        /// </summary>
        public void AddCodeReward(string rewardcode, int group)
        {
            if (!m_HadGetCodeReward.Contains(rewardcode))
            {
                m_HadGetCodeReward.Add(rewardcode);
            }
            if (!m_HadGetCodeGroup.Contains(group))
            {
                m_HadGetCodeGroup.Add(group);
            }
        }

        /// <summary>
        /// Stamps the current time, saves, then refreshes the FreeCall marker in the UI.
        /// </summary>
        public void SetFreeCallTime()
        {
            m_FreeCallTime = TimeManager.Instance.GetTimeNowStamp();
            UserDataManager.Instance.WriterToFile(UserDataType.CurrencyData);
            UI.GameUIManager.Instance.RefreshNewMask(UI.NewMaskType.FreeCall);
        }

        /// <summary>
        /// The negation treats GetLeftTime of a past stamp as a negative span, turning it into
        /// hours elapsed. For example, with FreeCallTime 24 and a stamp 10 hours old, the elapsed
        /// time is 10, which is below 24, so the call is not ready. At 24 hours or more it becomes
        /// ready.
        /// </summary>
        public bool IsFreeCallReady()
        {
            bool isfree = true;
            if (!string.IsNullOrEmpty(m_FreeCallTime))
            {
                if (-TimeManager.Instance.GetLeftTime(m_FreeCallTime).TotalHours<GameConfigDataManager.Instance.FreeCallTime)
                {
                    isfree = false;
                }
            }
            return isfree;
        }

        /// <summary>
        /// Adds FreeCallTime hours to the left time of the stamp. For example, a stamp 10 hours old
        /// with 24 configured gives 14 hours. The result goes negative once the cooldown has
        /// passed, and it is a zero span when no stamp is stored.
        /// </summary>
        public TimeSpan GetFreeCallLeftTime()
        {
            TimeSpan spantime = new TimeSpan();
            if (!string.IsNullOrEmpty(m_FreeCallTime))
            {
                spantime = TimeManager.Instance.GetLeftTime(m_FreeCallTime);
                spantime+=new TimeSpan(GameConfigDataManager.Instance.FreeCallTime, 0, 0);
            }
            return spantime;
        }

        /// <summary>
        /// Sets the flag and saves at once.
        /// </summary>
        public void OneRMBHadBuy()
        {
            m_HadBuyOneRMBBuy = true;
            UserDataManager.Instance.WriterToFile(UserDataType.CurrencyData);
        }

        public bool IsOneRMBHadBuy()
        {
            return m_HadBuyOneRMBBuy;
        }

        /// <summary>
        /// Sets the flag and saves at once.
        /// </summary>
        public void SixRMBHadBuy()
        {
            m_HadBuySixRMBBuy = true;
            UserDataManager.Instance.WriterToFile(UserDataType.CurrencyData);
        }

        public bool IsSixRMBHadBuy()
        {
            return m_HadBuySixRMBBuy;
        }

        /// <summary>
        /// Extends from the stored end time when one exists, otherwise from now. For example, with
        /// 30 minutes left, adding 60 sets the end to 90 minutes from now. The new end is stored as
        /// a timestamp but not saved here.
        /// </summary>
        public void AddUnLimitEnergyTime(int min)
        {
            DateTime endtime=new DateTime();
            if (string.IsNullOrEmpty(m_UnLimitEnergyTime))
            {
                endtime = TimeManager.Instance.GetTimeNow();
            }
            else
            {
                endtime = TimeManager.Instance.GetTime(m_UnLimitEnergyTime);
            }
            endtime = endtime.AddMinutes(min);
            m_UnLimitEnergyTime = TimeManager.Instance.GetTimeStamp(endtime, true);
        }

        /// <summary>
        /// Reading this can clear an expired end stamp and save, because it goes through
        /// LeftUnLimitEnergyTime.
        /// </summary>
        public bool IsInUnLimitEnergyTime()
        {
            bool isin = false;
            if (LeftUnLimitEnergyTime().TotalSeconds>0)
            {
                isin = true;
            }
            return isin;
        }

        /// <summary>
        /// Returns a zero span when no end stamp is stored or it has passed. An expired stamp is
        /// cleared and the data saved, so later calls skip the time lookup.
        /// </summary>
        public TimeSpan LeftUnLimitEnergyTime()
        {
            TimeSpan spantime = new TimeSpan(0, 0, 0);
            if (!string.IsNullOrEmpty(m_UnLimitEnergyTime))
            {
                TimeSpan lefttime=TimeManager.Instance.GetLeftTime(m_UnLimitEnergyTime);
                if (lefttime.TotalSeconds>0)
                {
                    spantime = lefttime;
                }
                else
                {
                    m_UnLimitEnergyTime = string.Empty;
                    UserDataManager.Instance.WriterToFile(UserDataType.CurrencyData);
                }
            }
            return spantime;
        }

        /// <summary>
        /// Returns the live list rather than a copy. Changes made through it skip the size cap and
        /// are not saved automatically.
        /// </summary>
        public List<ObscuredString> UnCheckOrderId
        {
            get { return m_UnCheckOrderId; }
        }

        /// <summary>
        /// 用于将UnCheckOrder的大小限制在一定范围内（因为文件保存）
        /// 处理的策略是：如果记录数量超过一定限制则剔除编号小的（先提交的）
        /// </summary>
        public void AddUnCheckOrderId(string orderid)
        {
            // Ignores an id already present. Data is saved only when a new id is appended, so a
            // trim alone is not written until the next save.
            DelOverOrder();
            if (!m_UnCheckOrderId.Contains(orderid))
            {
                m_UnCheckOrderId.Add(orderid);
                UserDataManager.Instance.WriterToFile(UserDataType.CurrencyData);
            }
        }

        /// <summary>
        /// Removes the oldest entries at the front of the list. For example, 8 entries lose the
        /// first 3, leaving the 5 most recently added.
        /// </summary>
        public void DelOverOrder()
        {
            if (m_UnCheckOrderId.Count>m_UnCheckOrderMaxSize)
            {
                int delcount=m_UnCheckOrderId.Count-m_UnCheckOrderMaxSize;
                m_UnCheckOrderId.RemoveRange(0, delcount);
            }
        }

        /// <summary>
        /// Logs and saves only when the id was found and removed.
        /// </summary>
        public bool RemoveUnCheckOrderId(ObscuredString orderid)
        {
            bool ishandled = false;
            if (m_UnCheckOrderId.Remove(orderid))
            {
                GameDebug.LogWarning("remove uncheckorder:" + (string)orderid);
                ishandled = true;
                UserDataManager.Instance.WriterToFile(UserDataType.CurrencyData);
            }
            return ishandled;
        }

        /// <summary>
        /// Builds receipt-productid-timestamp. The parsers split on '-' and need exactly three
        /// parts, so this round-trips only when neither the receipt nor the product id contains
        /// '-'.
        /// </summary>
        public void AddIAPUnCheckOrderId(string receiptdata, string productid)
        {
            
            string orderid= string.Format("{0}-{1}-{2}", receiptdata, productid,TimeManager.Instance.GetTimeNowStamp());
            AddUnCheckOrderId(orderid);
        }

        /// <summary>
        /// Removes the first entry matching both receipt and product, whatever its timestamp. The
        /// loop breaks right after RemoveAt, so shifting indexes does not matter.
        /// </summary>
        public bool RemoveIAPUnCheckOrderId(string receiptdata, string productid)
        {
            bool handled = false;
            for (int i = 0; i < m_UnCheckOrderId.Count; i++)
            {
                string orderstr = UnCheckOrderId[i];
                string[] orders = orderstr.Split('-');
                if (orders.Length == 3)
                {
                    if (orders[0] == receiptdata && orders[1] == productid)
                    {
                        m_UnCheckOrderId.RemoveAt(i);
                        handled = true;
                        UserDataManager.Instance.WriterToFile(UserDataType.CurrencyData);
                        break;
                    }
                }
            }
            if (!handled)
            {
                GameDebug.Log("remove IAPOrder fail:" + receiptdata + ",productid:" + productid);
            }

            return handled;
        }

        /// <summary>
        /// Product names with no IAPData entry are ignored. The queued order is not saved here.
        /// </summary>
        public void AddSMSPayOrder(string productName)
        {
            IAPData data = IAPDataManager.Instance.GetIAPDataByProductName(productName);
            if (data!=null)
            {
                SMSPayOrder payorder = new SMSPayOrder();
                payorder.Timespan = TimeManager.Instance.GetTimeNowStamp();
                payorder.IAPid = data.Id;
                m_SMSPayORDER.Add(payorder);
            }
        }

        /// <summary>
        /// Does nothing when the network is unreachable. Otherwise it sends one upload command per
        /// queued order, with an order id built from the stamp, UDID, channel and product name. It
        /// then clears the whole queue and saves, without waiting for replies.
        /// </summary>
        public void CheckSMSPayOrder()
        {
            if (Application.internetReachability != NetworkReachability.NotReachable)
            {
                for (int i = 0; i < m_SMSPayORDER.Count; i++)
                {
                    SMSPayOrder order = m_SMSPayORDER[i];
                    IAPData iapdata = IAPDataManager.Instance.GetData(order.IAPid);
                    string orderid = (string)order.Timespan + (string)UserDataManager.Instance.UserInfoData.UDID + PlatFormManager.Instance.GetChannelType().ToString() + iapdata.ProductName;
                    UpLoadIAPCmd cmd = new UpLoadIAPCmd();
                    cmd.OrderId = orderid;
                    cmd.ChannelId = UserDataManager.Instance.UserInfoData.Socialtype.ToString();
                    cmd.ExtraStr = PlatFormManager.Instance.GetSDKExtra();
                    cmd.UDID = (string)UserDataManager.Instance.UserInfoData.UDID;
                    cmd.ProductId = iapdata.ProductName;
                    cmd.Price = iapdata.Price;
                    cmd.IsVerified = 1;
                    NetworkManager.Instance.Send(cmd);
                }
                m_SMSPayORDER.Clear();
                UserDataManager.Instance.WriterToFile(UserDataType.CurrencyData);
            }
        }

        /// <summary>
        /// Treats the first '-' segment of each entry as a timestamp. An entry is dropped when its
        /// whole-hour distance from now exceeds 48 in either direction. For example, -50.7 hours
        /// truncates to 50 and is removed, while -48.9 truncates to 48 and is kept. Entries that
        /// are kept are sent as CheckOrderIdCmd. Removals are collected first so the loop index
        /// stays valid, and they are not saved here.
        /// </summary>
        public void CheckUnCheckOrder()
        {
            if (Application.internetReachability != NetworkReachability.NotReachable)
            {
                List<ObscuredString> removelist = new List<ObscuredString>();
                for (int i = 0; i < UnCheckOrderId.Count; i++)
                {
                    string orderstr = UnCheckOrderId[i];
                    string[] orders = orderstr.Split('-');
                    string time = orders[0];
                    TimeSpan lefttimesapn = TimeManager.Instance.GetLeftTime(time);
                    if (Mathf.Abs((int) lefttimesapn.TotalHours) > 48)
                    {
                        removelist.Add(UnCheckOrderId[i]);
                    }
                    else
                    {
                        CheckOrderIdCmd cmd = new CheckOrderIdCmd();
                        cmd.OrderId = UnCheckOrderId[i];
                        NetworkManager.Instance.Send(cmd);
                    }
                }
                // The current time is read only when there are removals to log.
                string timenow = string.Empty;
                if (removelist.Count > 0)
                {
                    timenow = TimeManager.Instance.GetTimeNowStamp();
                }
                for (int i = 0; i < removelist.Count; i++)
                {
                    GameDebug.LogWarning("remove uncheckorder cause timeout:" + (string)removelist[i] + ",timenow:" + timenow);
                    UnCheckOrderId.Remove(removelist[i]);
                }
            }
        }

        /// <summary>
        /// Handles only entries with exactly three parts, using the third part as the timestamp and
        /// applying the same 48-hour rule. Entries that are kept are sent as a receipt check with
        /// the product id and receipt. Other entries are left untouched, and removals are not saved
        /// here.
        /// </summary>
        public void CheckIAPUnCheckOrder()
        {
            if (Application.internetReachability != NetworkReachability.NotReachable)
            {
                List<ObscuredString> removelist = new List<ObscuredString>();
                for (int i = 0; i < UnCheckOrderId.Count; i++)
                {
                    string orderstr = UnCheckOrderId[i];
                    string[] orders = orderstr.Split('-');
                    if (orders.Length == 3)
                    {
                        string time = orders[2];
                        TimeSpan lefttimesapn = TimeManager.Instance.GetLeftTime(time);
                        if (Mathf.Abs((int) lefttimesapn.TotalHours) > 48)
                        {
                            removelist.Add(UnCheckOrderId[i]);
                        }
                        else
                        {
                            CheckIAPreceiptCmd cmd = new CheckIAPreceiptCmd();
                            cmd.ItemId = orders[1];
                            cmd.ReceiptData = orders[0];
                            NetworkManager.Instance.Send(cmd);
                        }
                    }
                }
                for (int i = 0; i < removelist.Count; i++)
                {
                    UnCheckOrderId.Remove(removelist[i]);
                }
            }
        }
    }
}
