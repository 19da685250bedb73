/*
 * Boots the game as a persistent singleton and keeps the current level and session flags. Startup
 * is a callback chain: Init starts an update check, and its callback starts game data.
 * InitGameDataCallBack then initialises user data and audio, and InitAudioManagerCallBack runs the
 * InitManagers coroutine, which brings up the remaining managers over several frames and finally
 * sets InitOk. Until InitOk is true, pause and focus handling and the timers in Update do nothing.
 * Update pumps the network every frame, throttles memory-warning cleanup and periodically
 * refetches user info.
 */
using PelviRio;
using DG.Tweening;
using UnityEngine;
using System.Collections;
using Garvibex.UI;

namespace Garvibex
{
    public class GameManager : Singleton<GameManager>
    {
        public const string SERVERURL = "https://game-release.example:443/";
        public const string SERVERPAYURL = "https://pay-release.example:443/";
        public const string DownLoadURL = "https://update.example:443/";
        public const string PeldaTroBIURL = "http://log.example:8066/";

        /// <summary>
        /// Starting level id. This initial value does not pass through the CurrentLevel setter, so
        /// m_CurrentLevelData stays null until the CurrentLevelData getter loads it lazily.
        /// </summary>
        private int m_CurrentLevel = 150001;
        private LevelData m_CurrentLevelData;
        private int m_LastNormalLevel = 150001;
        private bool m_IsGameEnd = false;
        private int m_StartLevelLoadWorldEnd = 0;

        private bool m_Init = false;


        private bool m_HadNewLevel = false;
        private bool m_OpenNextLevel = false;

        public int CurrentLevel
        {
            get { return m_CurrentLevel; }
            set 
            { 
                m_CurrentLevel = value;
                // Change levels through this setter so the cached LevelData matches the id;
                // writing m_CurrentLevel directly would leave stale data.
                m_CurrentLevelData = LevelDataManager.Instance.GetSafeData(m_CurrentLevel);
            }
        }

        public int CurrentIndex
        {
            get
            {
                return GameUtility.GetLevelByLevelId(m_CurrentLevel);
            }
        }


        public LevelData CurrentLevelData
        {
            get { 
                // Covers the first access, because the initial m_CurrentLevel value never went
                // through the setter.
                if (m_CurrentLevelData == null)
                {
                    m_CurrentLevelData = LevelDataManager.Instance.GetSafeData(m_CurrentLevel);
                }
                return m_CurrentLevelData; 
            }
        }

        public int LastNormalLevel
        {
            get { return m_LastNormalLevel; }
            set { m_LastNormalLevel = value; }
        }

        public bool IsGameEnd
        {
            get { return m_IsGameEnd; }
            set { m_IsGameEnd = value; }
        }

        public int StartLevelLoadWorldEnd
        {
            get { return m_StartLevelLoadWorldEnd; }
            set { m_StartLevelLoadWorldEnd = value; }
        }

        /// <summary>
        /// Becomes true only near the end of InitManagers, and nothing shown resets it.
        /// </summary>
        public bool InitOk
        {
            get { return m_Init; }
        }


        public bool HadNewLevel
        {
            get { return m_HadNewLevel; }
            set { m_HadNewLevel = value; }
        }

        public bool OpenNextLevel
        {
            get { return m_OpenNextLevel; }
            set { m_OpenNextLevel = value; }
        }

        void Awake() 
        {
            PlatFormManager.Instance.InitSocialSDK();
        }

        public void Init()
        {
            PlatFormManager.Instance.InitBugly();

            // Keeps this manager and its timers alive across scene loads.
            GameObject.DontDestroyOnLoad(gameObject);
            Screen.sleepTimeout = SleepTimeout.NeverSleep;

            Application.targetFrameRate = 30;

            // Startup continues in UpdateEndCallBack once the update check reports back.
            UpdateManager.Instance.CheckUpdate(UpdateEndCallBack);
        }

        //============================遊戲進出後台暫存相關================================
        void OnApplicationPause(bool paused)
        {
            // Before init finishes, the managers that the pause and resume handlers call may not
            // be initialised yet.
            if (InitOk == false)
            {
                return;
            }

            if (paused == false)
            {
                OnGameResmue();
            }
            else
            {
                OnGamePause();
            }
        }

        void OnApplicationFocus(bool focus) 
        {
            if (InitOk == false)
            {
                return;
            }

            // A single background or foreground switch can raise both focus and pause events, so
            // OnGameResmue or OnGamePause may run twice.
            if (focus == true)
            {
                OnGameResmue();
            }
            else
            {
                OnGamePause();
            }
        }

		void OnGamePause()
        {
            GameAnalysisManager.Instance.OnGamePause();
            LocalNotificationManager.Instance.OnGamePause();
        }

        void OnGameResmue()
        {
            GameDebug.Log("on GameResmue");
            EnergyManager.Instance.OnGameResume();
            GameAnalysisManager.Instance.OnGameResmue();
            LocalNotificationManager.Instance.OnGameResmue();
            PlatFormManager.Instance.OnGameResmue();
            // Refreshes server-side user info after returning to the foreground.
            FetchUserInfo();
            GameUIManager.Instance.RefreshAllNewMask();
        }

        //============================遊戲進出後台暫存相關================================

        void Update()
        {
            // Runs before the InitOk check, so network traffic is processed during startup too.
            NetworkManager.Instance.Update();

            if (InitOk)
            {
                // Cooldown: after a warning is accepted, MemoryWarning ignores further calls until
                // about 60 seconds of frame time have accumulated.
                if (!m_CanMemoryWarning)
                {
                    m_MemoryWarningTimer += Time.deltaTime;
                    if (m_MemoryWarningTimer > m_MemoryWarningOffsetTime)
                    {
                        m_CanMemoryWarning = true;
                    }
                }

                // Cleanup is deferred to the next frame so MemoryWarning itself only sets flags.
                if (m_CanDoMemoryWarning)
                {
                    DoMemoryWarningClear();
                }

                m_UpdateUserInfoTimer += Time.deltaTime;
                // At 30 fps, 300 seconds is roughly 9000 frames; the timer resets even when no
                // UDID exists and no fetch is sent.
                if (m_UpdateUserInfoTimer > m_UpdateUserInfoOffsetTime)
                {
                    m_UpdateUserInfoTimer = 0;
                    if (UserDataManager.Instance.UserInfoData.HadUDID())
                    {
                        FetchUserInfo();
                    }
                }
            }
        }

        #region 记忆警告

        private bool m_CanMemoryWarning = true;
        private float m_MemoryWarningTimer = 0;
        private float m_MemoryWarningOffsetTime = 60.0f;
        private bool m_CanDoMemoryWarning = false;
        /// <summary>
        /// Only the first call inside each cooldown window schedules a cleanup; calls made before
        /// InitOk are dropped.
        /// </summary>
        public void MemoryWarning()
        {
            if (InitOk)
            {
                if (m_CanMemoryWarning)
                {
                    m_CanMemoryWarning = false;
                    m_MemoryWarningTimer = 0;
                    m_CanDoMemoryWarning = true;
                }
            }
        }

        void DoMemoryWarningClear()
        {
            Debug.LogError("MemoryWarning!");
            m_CanDoMemoryWarning = false;
            // While the loading level is active, assets are not cleared directly; the warning is
            // broadcast as an event instead.
            if (LevelManager.Instance.CurrentLevel != Level.Loading)
            {
                AssetManager.Instance.ClearAsset();
            }
            else
            {
                EventSystem.Instance.FireMemoryWarningEvent(this, null);
            }
        }

        #endregion 记忆警告

        #region 【用户信息请求】

        private float m_UpdateUserInfoTimer = 0;
        private float m_UpdateUserInfoOffsetTime = 300.0f;
        private bool m_FirstInPan = true;
        private bool m_FirstInWorld = true;
        private bool m_FirstInLoading = true;
        /// <summary>
        /// Startup progress counter. It starts at 1 and is incremented once in InitGameDataCallBack
        /// and four times in InitManagers, ending at 6.
        /// </summary>
        private float m_InitProgress = 1;

        /// <summary>
        /// 重置时间,触发用户信息刷新
        /// </summary>
        public void ResetUserInfoTimer() { m_UpdateUserInfoTimer = 0; }

        public bool FirstInPan
        {
            get { return m_FirstInPan; }
            set { m_FirstInPan = value; }
        }

        public bool FirstInWorld
        {
            get { return m_FirstInWorld; }
            set { m_FirstInWorld = value; }
        }

        public bool FirstInLoading
        {
            get { return m_FirstInLoading; }
            set { m_FirstInLoading = value; }
        }

        public float InitProgress
        {
            get
            {
                return m_InitProgress;
            }
            set
            {
                m_InitProgress = value; 
            }
        }

        #endregion 用户信息请求

        #region 【初始化流程】

        private void UpdateEndCallBack(bool result)
        {
            // The update result is ignored, and game data initialises either way.
            GameDataManager.Instance.Init();
        }

        public void InitGameDataCallBack()
        {
            UserDataManager.Instance.Init();

            m_InitProgress++;

            AudioManager.Instance.Init();
        }

        public void InitAudioManagerCallBack()
        {
            // A coroutine is used so manager initialisation is spread across frames.
            StartCoroutine(InitManagers());
        }
        #endregion 初始化

        IEnumerator InitManagers()
        {
            // The network layer gets the game server URL first, then the pay and BI server URLs
            // are registered by type.
            NetworkManager.Instance.Init(SERVERURL, new HandlerFactory(new ProtocolFactoryBase()),this);
            NetworkManager.Instance.SetServerURL(ServerType.Pay, SERVERPAYURL);
            NetworkManager.Instance.SetServerURL(ServerType.BI, PeldaTroBIURL);

            // Yielding waits one frame between groups of manager initialisation.
            yield return 1;

            PlatFormManager.Instance.Init();
            LevelManager.Instance.Init();
			
			m_InitProgress++;

            yield return 1;

            GameUIManager.Instance.Init();
            m_InitProgress++;

            yield return 1;

            EnergyManager.Instance.Init();
            AvatarRenderManager.Instance.Init();
            m_InitProgress++;

            yield return 1;

            GameAnalysisManager.Instance.InitAnalysis();
            GameAnalysisManager.Instance.SendBeginMainLoading();
            m_InitProgress++;

            AdManager.Instance.Init();

            // Set before login and the first fetch, so Update timers and pause handling become
            // active from here on.
            m_Init = true;

            // Auto-login and the initial user-info request are skipped if the network layer did
            // not report a successful init.
            if (NetworkManager.Instance.InitOk)
            {
                if (UserDataManager.Instance.UserInfoData.HadSocialUDID())
                {
                    PlatFormManager.Instance.SocialSDKAutoLogin();
                }

                if (UserDataManager.Instance.UserInfoData.HadUDID())
                {
                    SendInitUserInfoCmd();
                }
            }

            // Marks the end of the whole startup chain for listeners.
            EventSystem.Instance.FireGameManagerInitEndEvent(this, null);

            GameDebug.Log("init end");
        }

        public void SendInitUserInfoCmd()
        {
            if (UserDataManager.Instance.UserInfoData.HadUDID())
            {
                FetchUserInfo();
            }
        }

        public void FetchUserInfo()
        {
            // The request carries the stored UDID, SDK extra data and channel type; ChannelId is
            // always sent empty.
            FetchUserInfoCmd cmd = new FetchUserInfoCmd();
            cmd.UDID = UserDataManager.Instance.UserInfoData.UDID;

            cmd.ChannelId = string.Empty;

            cmd.ExtraStr = PlatFormManager.Instance.GetSDKExtra();
            cmd.ChannelInt = PlatFormManager.Instance.GetChannelType();

            NetworkManager.Instance.Send(cmd);
        }

        // 检查游戏进度

        public bool IsPlayingLastLevel()
        {
            int userMaxLv = UserDataManager.Instance.UserLevelData.CurrentLevel;

            // Compares against the stored user level in the same units, e.g. a stored value of
            // 150010 makes this true only while CurrentLevel is 150011.
            return CurrentLevel == userMaxLv + 1;
        }
    }
}
