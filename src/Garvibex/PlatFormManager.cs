#define DEBUG_PRINT
using UnityEngine;
using PelviRio;
using Garvibex.UI;
using System;
using System.Collections.Generic;
#if !UNITY_EDITOR
    using Facebook.Unity;
#endif

namespace Garvibex
{
    public partial class PlatFormManager : Singleton<PlatFormManager>
    {
        private bool m_SocialSDKInitOk;
        public bool SocialSDKInitOk { get { return m_SocialSDKInitOk; } }
        private bool m_IsOpenSocialSDKLogin;
        private bool m_WaitingSocialProgress;
        private bool m_IsInInitSDK;
        private bool m_IsLogin;
        public bool IsLogin { get { return m_IsLogin; } }
        private bool m_IsInGuestLogin;
        public bool IsInGuestLogin
        {
            get { return m_IsInGuestLogin; }
            set { m_IsInGuestLogin = value; }
        }
        private bool m_IsInitSMSSDK;

        private bool m_ExitSafeLock;
        private float m_ExitSafeLockTimer;

        private bool m_InClearMemroyProgress;

        public void Init()
        {
            RegisterEvent();
            InitSharedSDK();
        }

        void OnDestroy()
        {
            UnRegisterEvent();
        }

        public void OnGamePause()
        {
        }

        public void OnGameResmue()
        {
            #if !UNITY_EDITOR
            FacebookHelper.RefreshCurrentAccessToken();
            #endif
        }

        #region Event

        private bool m_TryGetSharedReward;
        public bool TryGetSharedReward { get { return m_TryGetSharedReward; } set { m_TryGetSharedReward = value; } }
        void RegisterEvent()
        {
            Singleton<EventSystem>.Instance.CheckLoginTokenHandler += CheckLoginTokenCallBack;
            Singleton<EventSystem>.Instance.CheckOrderBackHandler += CheckOrderCallBack;
            Singleton<EventSystem>.Instance.ChangeSceneHandler += SceneChangeEventHandler;
            Singleton<EventSystem>.Instance.CheckReceiptHandler += CheckReceiptCallBack;
        }

        private void UnRegisterEvent()
        {
            if (Singleton<EventSystem>.Instance != null)
            {
                Singleton<EventSystem>.Instance.CheckLoginTokenHandler -= CheckLoginTokenCallBack;
                Singleton<EventSystem>.Instance.CheckOrderBackHandler -= CheckOrderCallBack;
                Singleton<EventSystem>.Instance.ChangeSceneHandler -= SceneChangeEventHandler;
                Singleton<EventSystem>.Instance.CheckReceiptHandler -= CheckReceiptCallBack;
            }
        }

        #endregion

        #region Update & Android  Back 
        AfterLoginCharge m_LoginCharge;
        string m_CheckreceiptProduct;
        public string CheckreceiptProduct
        {
            get { return m_CheckreceiptProduct; }
            set { m_CheckreceiptProduct = value; }
        }
        void Update()
        {
            if (Singleton<AssetManager>.Instance.HadInitGameManager && Singleton<GameManager>.Instance.InitOk)
            {
                if (Application.platform == RuntimePlatform.Android)
                {
                    if (Input.GetKeyDown(KeyCode.Escape) == true)
                    {
                        OnAndroidReturnButtonClick();
                    }
                }
                if (m_StartCheckOrderId)
                {
                    m_CheckOrderTimer += Time.deltaTime;
                    if (m_CheckOrderTimer > m_CheckOrderTimeOutTime)
                    {
                        m_StartCheckOrderId = false;
                        GameDebug.LogError("check orderfail, order:" + m_InCheckOrderId);
                        Singleton<GameUIManager>.Instance.OpenTipMessagePanel(StringType.None, StringType.Android_CheckOrderFail);
                        m_InCheckOrderId = string.Empty;
                    }
                    if (!m_SendCheckOrderCmd && !string.IsNullOrEmpty(m_InCheckOrderId))
                    {
                        m_SendCheckOrderCmd = true;
                        CheckOrderIdCmd cmd = new CheckOrderIdCmd();
                        cmd.OrderId = m_InCheckOrderId;
                        NetworkManager.Instance.Send(cmd);
                    }
                }
                else
                {
                    m_DefaultCheckTimer += Time.deltaTime;
                    if (m_DefaultCheckTimer > m_DefaultCheckTimeOffset)
                    {
                        m_DefaultCheckTimer = 0;
                        CheckUnUseOrder();
                    }
                }
                if (m_ExitSafeLock)
                {
                    m_ExitSafeLockTimer += Time.deltaTime;
                    if (m_ExitSafeLockTimer > 0.7f)
                    {
                        m_ExitSafeLock = false;
                        m_ExitSafeLockTimer = 0;
                    }
                }
            }
        }

        public void OnAndroidReturnButtonClick()
        {
            if (!m_ExitSafeLock)
            {
                m_ExitSafeLock = true;
                if (Singleton<GameUIManager>.Instance.InTutorial)
                {
                    Singleton<EventSystem>.Instance.FireAndroidBackButtonEvent(this, null);
                }
                else if (LevelManager.Instance.CurrentLevel == Level.Battle)
                {
                    if (Singleton<GameManager>.Instance.IsGameEnd)
                    {
                        Singleton<UnityTimer>.Instance.StopALL();
                        LevelManager.Instance.LoadLevel(Level.World);
                    }
                    else if (Singleton<GameManager>.Instance.CurrentLevelData.LevelType == LevelType.Wanted)
                    {
                        Singleton<GameUIManager>.Instance.OpenConBox(StringType.Wanted_ExitTip, OnReturnButtonOkClick);
                    }
                    else if (Singleton<GameManager>.Instance.CurrentLevelData.LevelType == LevelType.WeekBattle)
                    {
                        Singleton<GameUIManager>.Instance.OpenConBox(StringType.WeekBattle_ExitTip, OnReturnButtonOkClick);
                    }
                    else
                    {
                        Singleton<GameUIManager>.Instance.OpenConBox(StringType.ExitGameTip, OnReturnButtonOkClick);
                    }
                }
                else if (LevelManager.Instance.CurrentLevel == Level.World)
                {
                    Singleton<GameUIManager>.Instance.OpenConBox(StringType.AndroidReturn_ExitWorld, OnReturnButtonOkClick);
                }
                else if (LevelManager.Instance.CurrentLevel == Level.Main)
                {
                    Singleton<GameUIManager>.Instance.OpenExitGameConBox(GameUtility.GetString(StringType.ConBox_ExitGameTip), OnExitGameButtonOkClick);
                }
            }
        }

        private static void OnExitGameButtonOkClick()
        {
            Application.Quit();
        }

        private void OnReturnButtonOkClick()
        {
            if (LevelManager.Instance.CurrentLevel == Level.Battle)
            {
                Singleton<GameUIManager>.Instance.CloseConBox();
                Singleton<UnityTimer>.Instance.StartTimer(0.1f, () =>
                   {
                       Singleton<UnityTimer>.Instance.StopALL();  LevelManager.Instance.LoadLevel(Level.World);
                   });
            }
            else if (LevelManager.Instance.CurrentLevel == Level.World)
            {
                LevelManager.Instance.LoadLevel(Level.Main);
            }
        }

        void SceneChangeEventHandler(object obj, ChangeSceneArg arg)
        {
            ShowSDKButton(false);
        }
        #endregion

        #region Share SDK
        /// <summary>
        /// 初始化ShareSDK
        /// </summary>
        public void InitSharedSDK()
        {
        }

        /// <summary>
        /// 分享功能，直接分享，不走UMengShare
        /// </summary>
        /// <param name="title"></param>
        /// <param name="desc"></param>
        /// <param name="url"></param>
        /// <param name="imageurl"></param>
        public void ShareContent(string title, string desc, string url, string imageurl)
        {
            if (!m_InClearMemroyProgress)
            {
                m_InClearMemroyProgress = true;
                Singleton<AssetManager>.Instance.ClearAsset();
                Singleton<UnityTimer>.Instance.StartTimer(0.3f, () =>
                {
                    m_InClearMemroyProgress = false;
                    ShareContentFunc(title, desc, url, imageurl);
                });
            }
        }

        void ShareContentFunc(string title, string desc, string url, string imageurl)
        {
#if !UNITY_EDITOR
            FacebookHelper.InviteFriends(imageurl);
#endif
        }

        public void ShareImgToWeChatMoments(string imagePath)
        {
            if (!m_InClearMemroyProgress)
            {
                m_InClearMemroyProgress = true;
                Singleton<AssetManager>.Instance.ClearAsset();
                Singleton<UnityTimer>.Instance.StartTimer(0.3f, () =>
                {
                    m_InClearMemroyProgress = false;
                    ShareImgToWeChatMomentsFunc(imagePath);
                });
            }
        }

        void ShareImgToWeChatMomentsFunc(string imagePath)
        {
            #if !UNITY_EDITOR
            FacebookHelper.ShareScreenshot(imagePath);
            #endif
        }

        public void SharedSuccessCallBack()
        {
            Singleton<UnityTimer>.Instance.WaitForFrame(1, () =>
            {
                if (m_TryGetSharedReward)
                {
                    m_TryGetSharedReward = false;
                    int coinCount = Singleton<UserDataManager>.Instance.UserInfoData.CanGetSharedReward();
                    if (coinCount > 0)
                    {
                        Singleton<UserDataManager>.Instance.UserInfoData.SharedRewardGetCount++;
                        Singleton<UserDataManager>.Instance.WriterToFile(UserDataType.InfoData);
                        Singleton<UserDataManager>.Instance.AddCoin(coinCount, true, true);
                        Singleton<GameUIManager>.Instance.OpenGetRewardForSharedReward(new UserItemData(GameUtility.CoinItemId, coinCount));
                    }
                    Singleton<EventSystem>.Instance.FireGetSharedRewardEvent(this, null);
                }
            });
            Singleton<EventSystem>.Instance.FireSharedSuccessEvent(this, null);
        }
        #endregion

        #region bugly
        public void InitBugly()
        {
            BuglyAgent.ConfigDebugMode(false);
            BuglyAgent.RegisterLogCallback(LogCallBack);
            BuglyAgent.InitWithAppId("YOUR_BUGLY_APP_ID");
            BuglyAgent.EnableExceptionHandler();
        }
        void LogCallBack(string condition, string stackTrace, LogType type)
        {
        }
        #endregion

        #region SocialSDK Login
        /// <summary>
        /// 初始化登录SDK
        /// </summary>
        public void InitSocialSDK()
        {
            if (!m_IsInInitSDK)
            {
                m_IsInInitSDK = true;
                AndroidInit();
            }
        }

        void AndroidInit()
        {
            #if !UNITY_EDITOR
            FacebookHelper.InitSDK();
            #endif
        }

        /// <summary>
        /// 初始化登录SDK回调
        /// </summary>
        /// <param name="isInitOk"></param>
        public void SocialSDKInitCallBack(bool isInitOk)
        {
            m_IsInInitSDK = false;
            m_SocialSDKInitOk = isInitOk;
            if (isInitOk)
            {
                if (m_IsOpenSocialSDKLogin)
                {
                    SocialSDKLogin(); m_IsOpenSocialSDKLogin = false;
                }
            }
            else
            {
                Singleton<GameUIManager>.Instance.ShowMessage(StringType.InitLoginSDKFail);
            }
        }

        /// <summary>
        /// 寻找平台账号
        /// </summary>
        public void SocialSDKAutoLogin()
        {
            if (Application.internetReachability != NetworkReachability.NotReachable)
            {
                if (!m_SocialSDKInitOk)
                {
                    m_IsOpenSocialSDKLogin = true;
                    InitSocialSDK();
                }
                else if (Singleton<GameManager>.Instance.InitOk && m_SocialSDKInitOk)
                {
                    #if !UNITY_EDITOR
                    AndroidSDKAutoLogin();
                    #endif
                }
            }
            else
            {
                Singleton<GameUIManager>.Instance.ShowMessage(StringType.InitLoginSDKFail);
            }
        }
        
        #if !UNITY_EDITOR
        void AndroidSDKAutoLogin()
        {
            
            FacebookHelper.LoginWithFB();
        }
        #endif

        public void SocialSDKLogin()
        {
            if (Application.internetReachability != NetworkReachability.NotReachable)
            {
                if (!m_SocialSDKInitOk)
                {
                    m_IsOpenSocialSDKLogin = true;
                    InitSocialSDK();
                }
                else if (Singleton<GameManager>.Instance.InitOk && m_SocialSDKInitOk)
                {
                    IsInGuestLogin = false;
                    #if !UNITY_EDITOR
                    AndroidSDKLogin();
                    #endif
                }
            }
            else
            {
                Singleton<GameUIManager>.Instance.ShowMessage(StringType.InitLoginSDKFail);
            }
        }

        #if !UNITY_EDITOR
        void AndroidSDKLogin()
        {
            FacebookHelper.LoginWithFB();
        }
        #endif

        public void SocialSDKLogin2()
        {
            IsInGuestLogin = false;
        }

        public void SocialSDKGuestLogin()
        {
            IsInGuestLogin = false;
        }

        /// <summary>
        /// 登录SDK回调
        /// </summary>
        /// <param name="socialType"></param>
        /// <param name="socialUDID"></param>
        public void SocialSDKLoginCallBack(SocialType socialType, string socialUDID)
        {
            bool forceSync = false;
            
            if (string.IsNullOrEmpty(socialUDID))
            {
                m_IsLogin = true;
                Singleton<UserDataManager>.Instance.TrySyncData();
            }
            else if (Singleton<UserDataManager>.Instance.UserInfoData.IsNewAccountToSocialUDID())
            {
                GameDebug.Log("New Account To SocialUDID");
                Singleton<GameUIManager>.Instance.ScreenLoading(false);
                Singleton<UserDataManager>.Instance.UserInfoData.Socialtype = socialType;
                Singleton<UserDataManager>.Instance.UserInfoData.SocialUDID = socialUDID;
                Singleton<UserDataManager>.Instance.SyncWebToLocal();
            }
            else if (Singleton<UserDataManager>.Instance.UserInfoData.IsNeedSyncDataToSocialUDID() || forceSync)
            {
                GameDebug.Log("NeedSyncDataToSocialUDID!,ForceSync:" + forceSync);
                Singleton<UserDataManager>.Instance.UserInfoData.Socialtype = socialType;
                Singleton<UserDataManager>.Instance.UserInfoData.SocialUDID = socialUDID;
                m_WaitingSocialProgress = true;
                FetchSocialProgressCmd cmd = new FetchSocialProgressCmd();
                cmd.SocialUserID = Singleton<UserDataManager>.Instance.UserInfoData.GetSocialUserID();
                NetworkManager.Instance.Send(cmd);
            }
            else if (Singleton<UserDataManager>.Instance.UserInfoData.IsChangeSocialUDID(socialType, socialUDID))
            {
                GameDebug.Log("ChangeSocialUDID!");
                Singleton<GameUIManager>.Instance.ScreenLoading(false);
                if (LevelManager.Instance.CurrentLevel != Level.Main)
                {
                    LevelManager.Instance.LoadLevel(Level.Main);
                }
                if (Singleton<UserDataManager>.Instance.UserLevelData.CurrentLevelIndex > 0)
                {
                    Singleton<UserDataManager>.Instance.UploadAll(false, false);
                }
                Singleton<UserDataManager>.Instance.ClearAllData();
                Singleton<UserDataManager>.Instance.UserInfoData.Socialtype = socialType;
                Singleton<UserDataManager>.Instance.UserInfoData.SocialUDID = socialUDID;
                Singleton<UserDataManager>.Instance.SyncWebToLocal();
            }
            else
            {
                Singleton<UserDataManager>.Instance.TrySyncData();
            }
        }

        public void FetchSocialProgressCallBack(FetchSocialProgressCmd cmd)
        {
            if (m_WaitingSocialProgress)
            {
                m_WaitingSocialProgress = false;
                Singleton<GameUIManager>.Instance.ScreenLoading(false);
                if (cmd.code == CmdCode.RespondSuccess)
                {
                    Singleton<GameUIManager>.Instance.OpenSyncSocialPanel(cmd.ServerProgress, cmd.ServerCoin, cmd.ServerCash);
                }
                else
                {
                    Singleton<UserDataManager>.Instance.UserInfoData.Socialtype = SocialType.None;
                    Singleton<UserDataManager>.Instance.UserInfoData.SocialUDID = string.Empty;
                    
                    Singleton<EventSystem>.Instance.FireSocialLoginOutEvent(this, null);
                    Singleton<GameUIManager>.Instance.ShowMessage(StringType.NetLinkFail);
                }
            }
        }
        private Dictionary<string, string> m_InGettingPortrait = new Dictionary<string, string>();
        public Dictionary<string, string> InGettingPortrait
        {
            get { return m_InGettingPortrait; }
        }
        public void StartGetPortrait(string url, string socialid)//社交头像拉取
        {
            if (socialid == Singleton<UserDataManager>.Instance.UserInfoData.GetSocialUserID())
            {
                Singleton<UserDataManager>.Instance.UserInfoData.SocialHeadUrl = url;
            }
            GameDebug.Log("start get urlportrait:" + url);
            InGettingPortrait[url] = socialid;
            NetworkManager.Instance.GetUrlImage(url, GetPortraitCallBack);
        }

        public void GetPortraitCallBack(byte[] img, string Url)
        {
            if (InGettingPortrait.ContainsKey(Url))
            {
                Singleton<UserDataManager>.Instance.UserInfoData.SetFriendSocialPortrait(InGettingPortrait[Url], img);
                InGettingPortrait.Remove(Url);
            }
        }

        private bool m_WaitingFetchUDID;
        public void LoginEnd()
        {
            m_IsLogin = true;
            Singleton<EventSystem>.Instance.FireSocialLoginSuccessEvent(this, null);
            if (Singleton<UserDataManager>.Instance.UserInfoData.HadUDID())
            {
                InitSocialDataInfo();
                Singleton<GameManager>.Instance.SendInitUserInfoCmd();
                DoSomethingAfterLogin();
            }
            else
            {
                m_WaitingFetchUDID = true;
            }
            Singleton<EventSystem>.Instance.FireRefreshUserCurrencyEvent(this, null);
        }

        public void DelayLoginEnd()
        {
            if (m_WaitingFetchUDID)
            {
                LoginEnd();
                m_WaitingFetchUDID = false;
            }
        }

        public void InitSocialDataInfo()
        {
            if (Singleton<UserDataManager>.Instance.UserInfoData.HadSocialUDID())
            {
                UpdateSocialData();
                ChangeSocialData();
                FetchSocialFriends();
            }
        }

        void UpdateSocialData()
        {
            UpdateSocialDataCmd updateSocialDataCmd = new UpdateSocialDataCmd();
            updateSocialDataCmd.SocialUserID = Singleton<UserDataManager>.Instance.UserInfoData.GetSocialUserID();
            updateSocialDataCmd.UDID = Singleton<UserDataManager>.Instance.UserInfoData.UDID;
            NetworkManager.Instance.Send(updateSocialDataCmd);
        }

        public void DoSomethingAfterGuestLogin()
        {
            Singleton<GameAnalysisManager>.Instance.SetUserId();
            Singleton<GameAnalysisManager>.Instance.SendBeginEnterMap();
        }

        public void DoSomethingAfterLogin()
        {
            Singleton<GameAnalysisManager>.Instance.SetUserId();
            Singleton<GameAnalysisManager>.Instance.SendLoginEvent();
            Singleton<GameAnalysisManager>.Instance.SendBeginEnterMap();
            Singleton<PlatFormManager>.Instance.ReportRoleInfo();
            if (m_LoginCharge != null)
            {
                PayBySDK(m_LoginCharge.orderid, m_LoginCharge.productName);
                m_LoginCharge = null;
            }
        }

        public void SocialSDKLogOut()
        {
            if (Singleton<GameManager>.Instance.InitOk)
            {
                m_IsLogin = false;
                if (Singleton<UserDataManager>.Instance.UserInfoData.HadSocialUDID())
                {
                    Singleton<UserDataManager>.Instance.UploadAll(false, false);
                    Singleton<UserDataManager>.Instance.ClearAllData();
                    Singleton<UserDataManager>.Instance.UserInfoData.HadUDID();
                }
                if (LevelManager.Instance.CurrentLevel != Level.Main)
                {
                    LevelManager.Instance.LoadLevel(Level.Main);
                }
                else
                {
                    Singleton<EventSystem>.Instance.FireSocialLoginOutEvent(this, null);
                }
            }
        }

        public void SocialSDKCallLogOut()
        {
            if (Singleton<UserDataManager>.Instance.UserInfoData.HadSocialUDID())
            {
            #if !UNITY_EDITOR
                FacebookHelper.LogoutFB();
            #endif
            }
            else
            {
                SocialSDKLogOut();
            }
        }

        void CheckLoginTokenCallBack(object obj, CheckLoginTokenArg arg)
        {
            if (arg.checkok)
            {
                if (arg.type == SocialType.MTSDK)
                {
                    SocialSDKLoginCallBack(SocialType.CH_GALLAVIO_V2, arg.SocialUDID);
                }
                else
                {
                    SocialSDKLoginCallBack(arg.type, arg.SocialUDID);
                }
            }
            else
            {
                Singleton<GameUIManager>.Instance.ShowMessage(StringType.CheckTokenError);
                Singleton<GameUIManager>.Instance.ScreenLoading(false);
                SocialSDKCallLogOut();
            }
        }

        public void ChangeSocialData()
        {
            #if !UNITY_EDITOR
            FacebookHelper.ChangeSocialData();
            #endif
        }
        #endregion

        #region Pay
        private Dictionary<string, string> m_ChargeOrderDic = new Dictionary<string, string>();
        public Dictionary<string, string> ChargeOrderDic
        {
            get { return m_ChargeOrderDic; }
        }

        /// <summary>
        /// 开始购买
        /// </summary>
        public void StartBuySomething(string productName)
        {
            if (Application.internetReachability != NetworkReachability.NotReachable)
            {
                if (!m_InClearMemroyProgress)
                {
                    m_InClearMemroyProgress = true;
                    Singleton<AssetManager>.Instance.ClearAsset();
                    Resources.UnloadUnusedAssets();
                    Singleton<UnityTimer>.Instance.StartTimer(0.3f, () =>
                    {
                        m_InClearMemroyProgress = false;
                        StartBuySomethingFunc(productName);
                    });
                }
            }
            else
            {
                Singleton<GameUIManager>.Instance.ShowMessage(StringType.NetLinkFail);
            }
        }

        void StartBuySomethingFunc(string productName)
        {
            string orderId = GetIAPOrderId(productName);
            m_ChargeOrderDic[orderId] = productName;//发送统计
            Singleton<GameAnalysisManager>.Instance.SendChargeRequestEvent(orderId, productName);
            SendStartIAP(orderId, productName);
        #if !UNITY_EDITOR
            GooglePlayHelper.StartBuySomething(productName);
        #endif
        }

        void AndroidBuySomething(string orderid, string productName)
        {
            bool isNetStateOk = true;
            if (Application.internetReachability == NetworkReachability.NotReachable)//没有网络
            {
                isNetStateOk = false;
            }

            bool useSMSPay = true;
            useSMSPay = false;

            if (isNetStateOk && useSMSPay)
            {
                ShowPayPanel(orderid, productName);
            }
            else if (useSMSPay)
            {
                PayBySMS(productName);
            }
            else if (isNetStateOk)
            {
                PayBySDK(orderid, productName);
            }
            else
            {
                Singleton<GameUIManager>.Instance.ShowMessage(StringType.NetLinkFail);
            }
        }
        void ShowPayPanel(string orderid, string productName)
        {
            Singleton<GameUIManager>.Instance.OpenPayPanel(orderid, productName);
        }

        public void PayBySMS(string productName)
        {
            IAPData iapData = IAPDataManager.Instance.GetIAPDataByProductName(productName);
            if (iapData != null)
            {
                m_CheckreceiptProduct = productName;
                SimType sim = GetSimType();
                GameDebug.Log("StartBuySomeThingUseSMS,Code:" + iapData.UniPayCode);
                if (sim == SimType.chinaunicom)
                {
                    GetAndroidJavaObject().Call("payOffLine", iapData.UniPayCode); //联通RMB
                }
                else if (sim == SimType.chinamobile)
                {
                    if (!m_IsInitSMSSDK)
                    {
                        Singleton<GameUIManager>.Instance.ScreenLoading(true,5);
                        m_IsInitSMSSDK = true;
                        GetAndroidJavaObject().Call("InitMiguSDK");
                    }
                    GetAndroidJavaObject().Call("PayByYidong", iapData.MiguPayCode);//移动RMB
                }
                else if (sim == SimType.chinatele)
                {
                    if (!m_IsInitSMSSDK)
                    {
                        Singleton<GameUIManager>.Instance.ScreenLoading(true, 5);
                        m_IsInitSMSSDK = true;
                        GetAndroidJavaObject().Call("InitEgameSDK");
                    }
                    GetAndroidJavaObject().Call("PayByAiyouxi", iapData.EgamePayCode); //电信RMB
                }
            }
        }

        public void PayBySDK(string orderid, string productName)
        {
            if (IsLogin)
            {
                DoSDKPay(orderid, productName);
            }
            else if (Singleton<UserDataManager>.Instance.UserInfoData.HadSocialUDID())
            {
                SocialSDKAutoLogin();
            }
            else
            {
                SocialSDKLogin();
            }
        }

        void DoSDKPay(string orderid, string productName)
        {
            m_InCheckOrderId = orderid;
            Singleton<UserDataManager>.Instance.UserCurrencyData.AddUnCheckOrderId(orderid);
        }

        bool m_StartCheckOrderId;
        float m_CheckOrderTimer;
        bool m_SendCheckOrderCmd;
        float m_CheckOrderTimeOutTime = 45f;
        private string m_InCheckOrderId = string.Empty;

        float m_DefaultCheckTimer;
        public float CheckOrderTimer
        {
            get { return m_CheckOrderTimer; }
            set { m_CheckOrderTimer = value; }
        }
        public float CheckOrderTimeOutTime
        {
            get { return m_CheckOrderTimeOutTime; }
            set { m_CheckOrderTimeOutTime = value; }
        }
        public string InCheckOrderId
        {
            get { return m_InCheckOrderId; }
            set { m_InCheckOrderId = value; }
        }
        public bool StartCheckOrderId
        {
            get { return m_StartCheckOrderId; }
            set { m_StartCheckOrderId = value; }
        }

        public void StartCheckOrder()
        {
            if (!string.IsNullOrEmpty(m_InCheckOrderId))
            {
                StartCheckOrderId = true;
                CheckOrderTimeOutTime = 45f;
                CheckOrderTimer = 0f;
                Singleton<GameUIManager>.Instance.ScreenLoading(true, 45);
            }
            else
            {
                GameDebug.Log("incheckorderid is null, but there is try to check it");
            }
            
        }

        private float m_DefaultCheckOrderOffset = 3;
        private float m_DefaultCheckTimeOffset = 600;

        void CheckOrderCallBack(object obj, CheckOrderBackArg arg)
        {
            CheckOrderIdCmd cmd = arg.cmd;
            if (cmd.code == CmdCode.RespondSuccess)
            { 
                if (cmd.RespondCode == 1)
                {
                    if (cmd.OrderId == m_InCheckOrderId)
                    {
                        m_StartCheckOrderId = false;
                        m_InCheckOrderId = string.Empty;
                    }
                    if (Singleton<UserDataManager>.Instance.UserCurrencyData.RemoveUnCheckOrderId(cmd.OrderId))
                    {
                        BuySomethingSuccessCallBack(cmd.ProductName);
                        UseOrderCmd useCmd = new UseOrderCmd();
                        useCmd.OrderId = cmd.OrderId;
                        NetworkManager.Instance.Send(useCmd);
                    }
                    else
                    {
                        GameDebug.LogError("OrderHadUsed but Cmd Return Unused Check! Orderid:" + cmd.OrderId);
                    }
                }
                else if (cmd.RespondCode == 2)
                {
                    Singleton<UserDataManager>.Instance.UserCurrencyData.RemoveUnCheckOrderId(cmd.OrderId);
                }
            }
            Singleton<UnityTimer>.Instance.StartTimer(m_DefaultCheckOrderOffset, () =>
            {
                m_SendCheckOrderCmd = false;
            });
        }

        void WFTSDKPrePayCallBack(object obj, WFTSDKPrePayArg arg)
        {
        }

        void CheckReceiptCallBack(object obj, CheckReceiptArg arg)
        {
            GooglePlayHelper.CheckReceiptCallBack(obj, arg);
        }

        public void BuySomethingSuccessCallBack(string productName)
        {
            Singleton<GameUIManager>.Instance.ScreenLoading(false);
            IAPData iapData = IAPDataManager.Instance.GetIAPDataByProductName(productName);
            int coinCount = 0;
            if (iapData.IAPType == IAPType.OneRMB)
            {
                ActiveData activeData = ActiveDataManager.Instance.GetActiveDataByType(ActiveType.OneRMBBuy);
                if (!Singleton<UserDataManager>.Instance.UserCurrencyData.IsOneRMBHadBuy() && activeData != null && productName == activeData.ActiveArg2)
                {
                    ItemData itemData = ItemDataManager.Instance.GetData(activeData.ActiveArg1);
                    if (itemData != null && itemData.ItemType == ItemType.GiftBox)
                    {
                        Singleton<UserDataManager>.Instance.UserCurrencyData.OneRMBHadBuy();
                        Singleton<UserDataManager>.Instance.AddItem(activeData.ActiveArg1, 1);
                        Singleton<GameUIManager>.Instance.OpenGetRewardPanel(itemData.GetGiftBoxHad());
                    }
                }
            }
            else if (iapData.IAPType == IAPType.SixRMB)
            {
                ActiveData activeData = ActiveDataManager.Instance.GetActiveDataByType(ActiveType.SixRMBBuy);
                if (!Singleton<UserDataManager>.Instance.UserCurrencyData.IsSixRMBHadBuy() && activeData != null && productName == activeData.ActiveArg2)
                {
                    ItemData itemData = ItemDataManager.Instance.GetData(activeData.ActiveArg1);
                    if (itemData != null && itemData.ItemType == ItemType.GiftBox)
                    {
                        Singleton<UserDataManager>.Instance.UserCurrencyData.SixRMBHadBuy();
                        Singleton<UserDataManager>.Instance.AddItem(activeData.ActiveArg1, 1);
                        Singleton<GameUIManager>.Instance.OpenGetRewardPanel(itemData.GetGiftBoxHad());
                    }
                }
            }
            else if (iapData.IAPType == IAPType.EnergyLvUp)
            {
                EnergyLvData eLvData = EnergyLvDataManager.Instance.GetLvDataByProductName(productName);
                if (eLvData != null)
                {
                    int nowEnergyLv = (int)Singleton<UserDataManager>.Instance.UserCurrencyData.EnergyLv;
                    if (nowEnergyLv < eLvData.Id)
                    {
                        Singleton<UserDataManager>.Instance.UserCurrencyData.EnergyLv = eLvData.Id;
                        Singleton<UserDataManager>.Instance.WriterToFile(UserDataType.CurrencyData);
                    }
                    else
                    {
                        GameDebug.LogError(string.Format("buy lvupdata error, the buy lvid is less than now! productName:{0},now lv{1}", productName, nowEnergyLv));
                    }
                }
            }
            else if (iapData.IAPType == IAPType.StoreCoin)
            {
                StoreCoinData storeData = StoreCoinDataManager.Instance.GetDataByProductName(productName);
                if (storeData != null)
                {
                    //活动，累计购买金额
                    ActiveData chargeActiveData = ActiveDataManager.Instance.GetActiveDataByType(ActiveType.Recharge);
                    if (chargeActiveData != null && chargeActiveData.IsOpen)
                    {
                        Singleton<UserDataManager>.Instance.UserCurrencyData.AddChargeActiveCount(chargeActiveData.Id, storeData.Count);
                        int nowAcitveCount = Singleton<UserDataManager>.Instance.UserCurrencyData.GetChargeAcitveCount(chargeActiveData.Id);
                        if (!Singleton<UserDataManager>.Instance.UserCurrencyData.IsChargeActiveGet(chargeActiveData.Id) && nowAcitveCount >= chargeActiveData.ActiveArg1)
                        {
                            Singleton<UserDataManager>.Instance.UserCurrencyData.AddChargeActiveGet(chargeActiveData.Id);
                            UserNoticeData notice = new UserNoticeData(chargeActiveData.GetReChargeCountCount(), NoticeType.BonusNotice);
                            Singleton<UserDataManager>.Instance.UserNoticeBoxData.AddNotice(notice);
                        }
                    }
                    //coin
                    coinCount = storeData.Count;
                    if (Singleton<UserDataManager>.Instance.UserCurrencyData.IsFirstCharge(storeData.Id))
                    {
                        AddGift(storeData.FirstGiftType, storeData.FirstGift, ref coinCount);
                        Singleton<UserDataManager>.Instance.UserCurrencyData.AddFirstCharge(storeData.Id);
                    }
                    else
                    {
                        AddGift(storeData.NormalGiftType, storeData.NormalGift, ref coinCount);
                    }
                    Singleton<UserDataManager>.Instance.AddCoin(coinCount, true, true);
                }
            }
            BuySomethingSuccessArg arg = new BuySomethingSuccessArg();
            arg.ProductId = productName;
            Singleton<EventSystem>.Instance.FireBuySomethingSuccessEvent(this, arg);
            if (coinCount > 0)
            {
                StoreCoinData __storeData = StoreCoinDataManager.Instance.GetDataByProductName(productName);
                Singleton<GameUIManager>.Instance.OpenStoreBuySuccess(__storeData, coinCount);
            }
            SendIAPSuccess(productName, iapData.Price);
            Singleton<GameAnalysisManager>.Instance.SendChargeSuccessEvent(productName, iapData.Price);
            Singleton<UserDataManager>.Instance.UploadAll(true, false);
        }

        void AddGift(StoreCoinGiftType type, int value, ref int coincount)
        {
            if (type == StoreCoinGiftType.Coin)
            {
                coincount += value;
            }
            else if (type == StoreCoinGiftType.UnLimitEnergyTime)
            {
                Singleton<UserDataManager>.Instance.UserCurrencyData.AddUnLimitEnergyTime(value * 60);
                Singleton<GameUIManager>.Instance.OpenTipMessagePanel(StringType.UnLimitEnergy_Title, StringType.UnLimitEnergy_Text);
            }
        }



        #endregion

        string GetIAPOrderId(string productName)
        {
            string unitOrderId = string.Empty;
            IAPData iapData = IAPDataManager.Instance.GetIAPDataByProductName(productName);
            if (iapData != null)
            {
                unitOrderId = Singleton<TimeManager>.Instance.GetTimeNowStamp() + "-" + Singleton<UserDataManager>.Instance.UserInfoData.UDID + "-" + iapData.OrderCode + "-" + GetChannelType();
            }
            return unitOrderId;
        }

        /// <summary>
        /// 向MTA发送充值开始数据
        /// </summary>
        /// <param name="orderid"></param>
        /// <param name="productid"></param>
        void SendStartIAP(string orderid, string productid)
        {
            StoreCoinData __storeData = StoreCoinDataManager.Instance.GetDataByProductName(productid);
            if (__storeData != null)
            {
                UpLoadIAPCmd cmd = new UpLoadIAPCmd();
                cmd.OrderId = orderid;
                cmd.ChannelId = Singleton<UserDataManager>.Instance.UserInfoData.Socialtype.ToString();
                cmd.ExtraStr = GetSDKExtra();
                cmd.UDID = Singleton<UserDataManager>.Instance.UserInfoData.UDID;
                cmd.ProductId = productid;
                cmd.Price = __storeData.Price;
                cmd.IsVerified = 0;
                NetworkManager.Instance.Send(cmd);
            }
        }

        /// <summary>
        /// 向MTA发送充值成功通知
        /// </summary>
        /// <param name="ProductName">产品名</param>
        /// <param name="price">价位</param>
        public void SendIAPSuccess(string ProductName, int price)
        {
            foreach (KeyValuePair<string, string> keyvalue in ChargeOrderDic)
            {
                if (keyvalue.Value == ProductName)
                {
                    UpLoadIAPCmd cmd = new UpLoadIAPCmd();
                    cmd.OrderId = keyvalue.Key;
                    cmd.ChannelId = Singleton<UserDataManager>.Instance.UserInfoData.Socialtype.ToString();
                    cmd.ExtraStr = GetSDKExtra();
                    cmd.UDID = Singleton<UserDataManager>.Instance.UserInfoData.UDID;
                    cmd.ProductId = keyvalue.Value;
                    cmd.Price = price;
                    cmd.IsVerified = 1;
                    NetworkManager.Instance.Send(cmd);
                    break;
                }
            }
        }

        /// <summary>
        /// 检查未使用的订单，定时调用
        /// </summary>
        public void CheckUnUseOrder()
        {
            #if !UNITY_EDITOR
            GooglePlayHelper.InitProductData();
#endif
        }

        /// <summary>
        /// 进入野外的时候做的事
        /// </summary>
        public void DoSomethingAftterInWorld()
        {
            if (Singleton<GameManager>.Instance.FirstInWorld)
            {
                Singleton<GameManager>.Instance.FirstInWorld = false;
                CheckUnUseOrder();
            }
        }

        /// <summary>
        /// 最开始进入游戏执行的信息
        /// </summary>
        public void DoSomethingFirstLoading()
        {
            if (Singleton<GameManager>.Instance.FirstInLoading)
            {
                Singleton<GameManager>.Instance.FirstInLoading = false;
            }
        }

        /// <summary>
        /// 埋点代码
        /// </summary>
        public void ReportCreatUDID()
        {
            if (m_SocialSDKInitOk)
            {
            }
        }

        public void ReportRoleInfo()
        {
            if (m_SocialSDKInitOk)
            {
            }
        }

        public void ReportLevelChange()
        {
            if (m_SocialSDKInitOk)
            {
            }
        }

        /// <summary>
        /// 用于无角色名大厅进入游戏时的玩家角色参数
        /// </summary>
        public void SetRoleInfo()
        {
            if (m_SocialSDKInitOk)
            {
            }
        }

        /// <summary>
        /// 获取平台类型
        /// </summary>
        /// <returns></returns>
        public int GetChannelType()
        {
            int index = 0;
            index = 7;
            return index;
        }

        /// <summary>
        /// 获取平台类型的字符串
        /// </summary>
        /// <returns></returns>
        public string GetChannelTypeString()
        {
            return ((SocialType)(GetChannelType())).ToString();
        }

        public string GetSDKExtra()
        {
            string str = "default";
            return str;
        }

        /// <summary>
        /// 得到版本头，用于区分不同环境下的补丁
        /// </summary>
        /// <returns></returns>
        public string GetUpdateChannel()
        {
            string str = string.Empty;
            str = "Global/";
            return str;
        }

        #region webChatDeeplink
        public void OnOpenAppWithUrl(string url)
        {
            bool isPcAddFriendOk = false;
            if (!string.IsNullOrEmpty(url))
            {
                string[] strs = url.Split('?');
                if (strs.Length == 2)
                {
                    string[] strarray = strs[1].Split('=');
                    if (strarray.Length == 2)
                    {
                        if (strarray[0] == "udid")
                        {
                            string friendudid = strarray[1];
                            if (Singleton<UserDataManager>.Instance.UserInfoData.HadUDID())
                            {
                                if (friendudid == Singleton<UserDataManager>.Instance.UserInfoData.UDID)
                                {
                                    Singleton<GameUIManager>.Instance.ShowMessage(StringType.AddSelfTip);
                                }
                                else if (Singleton<UserDataManager>.Instance.UserInfoData.IsFriend(friendudid))
                                {
                                    Singleton<GameUIManager>.Instance.ShowMessage(StringType.AddFriendTip);
                                }
                                else
                                {
                                    Singleton<UserDataManager>.Instance.UserInfoData.AddFriend(friendudid);
                                    AddFriendCmd cmd = new AddFriendCmd();
                                    cmd.UDID = Singleton<UserDataManager>.Instance.UserInfoData.UDID;
                                    cmd.FriendUDID = friendudid;
                                    NetworkManager.Instance.Send(cmd);
                                    Singleton<GameUIManager>.Instance.ShowMessage(StringType.WebChat_AddFriendSuccess);
                                }
                            }
                            else
                            {
                                m_OnOpenUrlNeedAddUdid = friendudid;
                            }
                            isPcAddFriendOk = true;
                        }
                    }
                }
            }
            if (!isPcAddFriendOk)
            {
                GameDebug.LogError("webchataddFriendError!url:"+url);
            }
        }

        public void AddFriendWhenGetUdid()
        {
            if (!string.IsNullOrEmpty(m_OnOpenUrlNeedAddUdid))
            {
                Singleton<UserDataManager>.Instance.UserInfoData.AddFriend(m_OnOpenUrlNeedAddUdid);
                AddFriendCmd cmd = new AddFriendCmd();
                cmd.UDID = Singleton<UserDataManager>.Instance.UserInfoData.UDID;
                cmd.FriendUDID = m_OnOpenUrlNeedAddUdid;
                NetworkManager.Instance.Send(cmd);
                Singleton<GameUIManager>.Instance.ShowMessage(StringType.WebChat_AddFriendSuccess);
            }
        }
        #endregion

        #region other
        public double GetDeviceRunningSeconds()
        {
            double m_DeviceTimer = 0;
            m_DeviceTimer = GetAndroidJavaObject().Call<double>("getDeviceRunningSeconds");
            m_DeviceTimer = Math.Round(m_DeviceTimer);
            return m_DeviceTimer;
        }
        #endregion

        #region FRIEND
        public Dictionary<string, string> InvitableFriendDatas = new Dictionary<string, string>();
        public void FetchSocialFriends()
        {
            #if !UNITY_EDITOR
            FacebookHelper.FetchFriendsList();
            #endif
        }

        private string m_OnOpenUrlNeedAddUdid;

        #endregion

        #region act
        public void ShowSDKButton(bool isshow)
        {
        }
        public void MoreGameButtonClick()
        {
        }
        #endregion

        #region AndroidGetSim
        public SimType GetSimType()
        {
            int siminfo = 0;
            siminfo = GetAndroidJavaObject().Call<int>("GetSimType");
            GameDebug.Log("SimType:" + siminfo);
            return (SimType)siminfo;
        }

        public void ExitMigu()
        {
            if (GetSimType() == SimType.chinamobile)
            {
                if (!m_IsInitSMSSDK)
                {
                    m_IsInitSMSSDK = true;
                    GetAndroidJavaObject().Call("InitMiguSDK");
                }
            }
            else
            {
                GetAndroidJavaObject().Call("InitMiguSDK");
            }
            GetAndroidJavaObject().Call("ExitYidong");
        }
        #endregion

        #region Android
        public void AndroidExitGame()
        {
            Application.Quit();
        }

        public void InitSMSSDK()
        {
            GetAndroidJavaObject().Call("InitSMSSDK");
        }

        public AndroidJavaObject GetAndroidJavaObject()
        {
            AndroidJavaClass telephoneManager = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject currentActivity = telephoneManager.GetStatic<AndroidJavaObject>("currentActivity");
            return currentActivity;
        }

        public void AndroidLog(string log)
        {
            GameDebug.Log("AndroidLog:" + log);
        }

        public void AndRoidCallBack(string result)
        {
            GameDebug.Log("AndroidCallBack:" + result);
        }

        public void YeSDKAndRoidCallBack(string result)
        {
        }

        public void MTSDKCallBackMessage(string message)
        {
        }

        public void WXSDKCallBackMessage(string message)
        {
        }

        public void SMSPayCallBack(string result)
        {
            Debug.Log("BillingResult=" + result);
            if (result == "1")
            {
                if (Application.internetReachability == NetworkReachability.NotReachable)
                {
                    Singleton<UserDataManager>.Instance.UserCurrencyData.AddSMSPayOrder(m_CheckreceiptProduct);
                }
                BuySomethingSuccessCallBack(m_CheckreceiptProduct);
            }
            m_CheckreceiptProduct = string.Empty;
        }
        #endregion
    }
}
