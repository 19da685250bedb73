/*
 * Drives the start scene from boot to the login or start-game buttons. Awake does the one-time
 * bootstrap of AssetManager and GameManager, and Start schedules GameManager.Init and subscribes
 * to social login events. Update shows download or init progress on the slider until GameManager
 * reports InitOk, then shows the main UI once. After that, social login and logout events switch
 * the visible button between start-game and the Facebook object.
 */
namespace Garvibex.UI
{
    using PelviRio;
    using DG.Tweening;
    using System;
    using System.Collections.Generic;
    using UnityEngine;
    using UnityEngine.UI;

    public class Scene0Manager : MonoBehaviour
    {
        /// <summary>
        /// Set once the main UI has been shown; Update does nothing after that.
        /// </summary>
        private bool m_Init;
        public GameObject m_UI;
        public Animator m_SceneAnim;
        public GameObject m_NoLoginButtonObj;
        public GameObject m_LoginObj;
        public GameObject m_StartGameObj;
        public GameObject m_TencentObj;
        public GameObject m_FacebookObj;
        public GameObject m_MoreGameButton;
        public Text m_SocialLoginButtonText;
        public CDKEYPanel m_CDKEYObj;
        public Slider m_Slider;
        public Text m_SliderText;
        public GameObject DEBUGPanel;
        public GameObject LOGPanel;
        public Text m_Version;
        public List<int> Scene0LoadingTip = new List<int>();
        private bool m_IsInLogining;
        private float m_LoadingStep;
        private float m_LastProgress;
        private float m_LoadingTime;
        private bool m_BeginLoading;
        public float m_ButtonDoScaleTime = 0.5f;
        /// <summary>
        /// URL received through OnOpenAppWithUrl, kept until init finishes and then passed to
        /// PlatFormManager.
        /// </summary>
        private string m_OnOpenWithUrl = string.Empty;
        private static Callback mc;

        private void Awake()
        {
            // Runs only while AssetManager's flag is unset, that is, on the first entry into this
            // scene. Later entries skip the bootstrap and leave m_BeginLoading false, so no
            // loading-time analytics is sent.
            if (!AssetManager.Instance.HadInitGameManager)
            {
                DEBUGPanel.SetActive(false);
                LOGPanel.SetActive(false);
                AssetManager.Instance.Init();
                AssetManager.Instance.LoadInstance("GameManager");
                GameDataManager.Instance.PreInitStringData();
                AssetManager.Instance.HadInitGameManager = true;
                this.m_LoadingTime = 0f;
                this.m_BeginLoading = true;
            }
        }

        private void OnDestroy()
        {
            this.UnRegisterEvent();
        }

        public void ChangeAccButtonClick()
        {
            PlatFormManager.Instance.SocialSDKCallLogOut();
        }

        private void CheckCDKEYhandler(object obj, CheckCDKEYArg arg)
        {
            // Fail and ServerError share the invalid-activation-code message. Only Success records
            // the key, closes the CD-key panel and shows the main UI. A code not listed leaves the
            // message empty, and that empty message is still passed to ShowMessage.
            CheckCDKEYCode code = (CheckCDKEYCode) arg.code;
            string msg = string.Empty;
            switch (code)
            {
                case CheckCDKEYCode.Fail:
                case CheckCDKEYCode.ServerError:
                    msg = "无效的激活码!";
                    break;

                case CheckCDKEYCode.Success:
                    msg = "游戏激活成功";
                    UserDataManager.Instance.UserInfoData.GetCDKEY();
                    this.m_CDKEYObj.ClosePanel();
                    this.ShowUI();
                    break;

                case CheckCDKEYCode.LinkServerError:
                    msg = "连接服务器失败!请确保您的网络通畅后重试.";
                    break;
            }
            GameUIManager.Instance.ShowMessage(msg);
        }

        private void InitVersion()
        {
            // Builds major.res-R-code, so major 2, resource version 5 and version code 41 give
            // "2.5-R-41".
            string characters = string.Empty;
            characters = "-R";
            this.m_Version.text = string.Format("{0}.{1}{2}-{3}", new object[] { BuildUtility.GetMajorVersion(), BuildUtility.GetResVersion(), characters, BuildUtility.GetVersionCode() });
        }

        public void MoreGameButtonClick()
        {
            PlatFormManager.Instance.MoreGameButtonClick();
        }

        public void GuestLoginButtonClick()
        {
            // With a social account bound, guest login needs confirmation and first logs out of
            // the social SDK; without one, the guest sync starts at once.
            if (UserDataManager.Instance.UserInfoData.HadSocialUDID())
            {
                GameUIManager.Instance.OpenConBox(StringType.GuestLogin_Tip, delegate {
                    GameUIManager.Instance.CloseConBox();
                    PlatFormManager.Instance.SocialSDKCallLogOut();
                    PlatFormManager.Instance.IsInGuestLogin = true;
                    UserDataManager.Instance.TrySyncData();
                });
            }
            else
            {
                PlatFormManager.Instance.IsInGuestLogin = true;
                UserDataManager.Instance.TrySyncData();
            }
        }

        private void RefreshLoadingTip()
        {
            string content = string.Empty;
            // Shows the string whose id is picked at random from Scene0LoadingTip; with an empty
            // list the tip text is cleared.
            if (Scene0LoadingTip.Count > 0)
            {
                int randomtext = MathUtility.GetIntRandom(Scene0LoadingTip.Count);
                content = GameUtility.GetString(Scene0LoadingTip[randomtext]);
            }
            this.m_SliderText.text = content;
        }

        /// <summary>
        /// Balanced by UnRegisterEvent, which OnDestroy calls, so the event system does not keep
        /// handlers of a destroyed scene object.
        /// </summary>
        private void RegisterEvent()
        {
            EventSystem.Instance.SocialLoginSuccessHandler += new EventHandler(this.SocialLoginSuccess);
            EventSystem.Instance.SocialLoginOutHandler += new EventHandler(this.SocialLogOutSuccess);
        }

        public void SocialGuestLoginButtonClick()
        {
        }

        public void SocialLoginButtonClick()
        {
            GameUIManager.Instance.ScreenLoading(true, 1);
            this.ShowSocialLoginUI();
        }

        public void SocialLogin2ButtonClick()
        {
        }

        public void StartGameButtonClick()
        {
            GameUIManager.Instance.ScreenLoading(true, 1);
            AudioManager.Instance.Play(AudioType.Audio_GameStart);
            LevelData demodata = LevelDataManager.Instance.GetData(GameUtility.DemoLevelID);
            // A first-time player goes to the demo level's Movie scene, but only if data for the
            // demo level exists; everyone else loads the World level.
            if (UserDataManager.Instance.IsPlayerFirstInGame && (demodata != null))
            {
                GameManager.Instance.CurrentLevel = GameUtility.DemoLevelID;
                LevelManager.Instance.LoadLevel(Level.Movie, null);
            }
            else
            {
                LevelManager.Instance.LoadLevel(Level.World, null);
            }
        }

        public void OnOpenAppWithUrl(string url)
        {
            m_OnOpenWithUrl = url;
        }

        private void ShowCDKeyUI()
        {
            EventSystem.Instance.CheckCDKEYHandler += new EventHandler<CheckCDKEYArg>(this.CheckCDKEYhandler);
            this.m_CDKEYObj.ShowPanel(UIPanelType.None, true, true);
        }

        private void ShowUI()
        {
            this.ShowMainUI();
            // The More Games button appears only when the platform's channel type equals this
            // constant.
            bool isshow = PlatFormManager.Instance.GetChannelType() == 320238;
            this.m_MoreGameButton.SetActive(isshow);
            this.InitVersion();
            PlatFormManager.Instance.ShowSDKButton(true);
        }

        private void ShowMainUI()
        {
            if (PlatFormManager.Instance.IsLogin)
            {
                this.ShowStartGameButton(true);
            }
            else
            {
                this.ShowStartGameButton(false);
            }
        }

        private void ShowNoLoginButton()
        {
            this.m_NoLoginButtonObj.SetActive(true);
            this.m_NoLoginButtonObj.transform.localScale = Vector3.zero;
            // Pops the button in from zero scale over 0.5 seconds with an overshooting ease, and
            // only then enables the Animator in its children.
            this.m_NoLoginButtonObj.transform.DOScale(1f, 0.5f).SetEase(Ease.OutBack).OnComplete(delegate {
                Animator componentInChildren = this.m_NoLoginButtonObj.GetComponentInChildren<Animator>();
                if (componentInChildren != null)
                {
                    componentInChildren.enabled = true;
                }
            });
        }

        private void ShowSocialLoginUI()
        {
            // Without network reachability a login SDK failure message is shown; with it, the SDK
            // login starts unless m_IsInLogining is set.
            if (Application.internetReachability != NetworkReachability.NotReachable)
            {
                if (!this.m_IsInLogining)
                {
                    PlatFormManager.Instance.SocialSDKLogin();
                }
            }
            else
            {
                GameUIManager.Instance.ShowMessage(StringType.InitLoginSDKFail);
            }
        }

        private void ShowStartGameButton(bool isshow)
        {
            // Hides all four login objects first, so exactly one of the start-game button and the
            // Facebook object ends up visible; the login and Tencent objects stay hidden.
            this.m_StartGameObj.SetActive(false);
            this.m_LoginObj.SetActive(false);
            this.m_FacebookObj.SetActive(false);
            this.m_TencentObj.SetActive(false);
            if (isshow)
            {
                this.m_StartGameObj.SetActive(true);
            }
            else
            {
                this.m_FacebookObj.SetActive(true);
            }
        }

        public void Start()
        {
            // After 1.23 seconds, if GameManager is not yet initialised, the scene animation is
            // paused, a first tip is shown and GameManager.Init starts. Update then tracks the
            // progress and re-enables the animation on completion.
            Singleton<UnityTimer>.Instance.StartTimer(this, 1.23f, delegate {
                if (!GameManager.Instance.InitOk)
                {
                    this.m_SceneAnim.enabled = false;
                    this.RefreshLoadingTip();
                    GameManager.Instance.Init();
                    this.m_Slider.gameObject.SetActive(true);
                }
            });
            this.RegisterEvent();
            // Force-closes any tutorial still open and tells listeners to use this scene's main
            // camera for the game UI.
            if (GameUIManager.Instance.InTutorial)
            {
                GameUIManager.Instance.ForceCloseTutorial();
            }
            RefreshGameUICameraArg arg = new RefreshGameUICameraArg();
            arg.mainCamera = Camera.main;
            EventSystem.Instance.FireRefreshGameUICameraEvent(this, arg);
        }

        private void SocialLoginSuccess(object obj, EventArgs arg)
        {
            // Before init finishes the event is ignored; Update's final branch then sets the
            // buttons from the login state through ShowUI.
            if (GameManager.Instance.InitOk)
            {
                this.ShowStartGameButton(true);
            }
        }

        private void SocialLogOutSuccess(object obj, EventArgs arg)
        {
            if (GameManager.Instance.InitOk)
            {
                this.ShowStartGameButton(false);
            }
        }

        private void UnRegisterEvent()
        {
            // Skipped when EventSystem.Instance is null.
            if (EventSystem.Instance != null)
            {
                EventSystem.Instance.SocialLoginSuccessHandler -= new EventHandler(this.SocialLoginSuccess);
                EventSystem.Instance.SocialLoginOutHandler -= new EventHandler(this.SocialLogOutSuccess);
            }
        }

        private void Update()
        {
            // Runs every frame until m_Init is set, and only once the bootstrap flag exists;
            // m_LoadingTime counts the seconds spent in these frames.
            if (!this.m_Init && AssetManager.Instance.HadInitGameManager)
            {
                this.m_LoadingTime += Time.deltaTime;
                if (UpdateManager.Instance.IsStartUpdate)
                {
                    // During a resource update the slider shows downloaded size over total size;
                    // for example, 512 of 2048 KB gives 0.25.
                    float hadDownLoad = UpdateManager.Instance.HadDownLoadSize;
                    float alltotle = UpdateManager.Instance.TotleUpdateSize;
                    this.m_SliderText.text = string.Format("{0}KB/{1}KB", hadDownLoad, alltotle);
                    this.m_Slider.value = hadDownLoad / alltotle;
                }
                else if (!GameManager.Instance.InitOk)
                {
                    // The tip changes each time InitProgress has risen by 2 in total since the
                    // last change. Starting from 0, the first frame shows a tip and sets the step
                    // to 2. Progress 1.5 then leaves 0.5, and progress 2.5 takes it to -0.5 and
                    // shows the next tip.
                    this.m_LoadingStep -= GameManager.Instance.InitProgress - this.m_LastProgress;
                    this.m_LastProgress = GameManager.Instance.InitProgress;
                    if (this.m_LoadingStep <= 0f)
                    {
                        this.m_LoadingStep = 2f;
                        this.RefreshLoadingTip();
                    }
                    // The slider shows a tenth of InitProgress, so progress 5 gives 0.5.
                    this.m_Slider.value = GameManager.Instance.InitProgress * 0.1f;
                }
                else if (GameManager.Instance.InitOk)
                {
                    this.m_SceneAnim.enabled = true;
                    this.m_Slider.gameObject.SetActive(false);
                    this.ShowUI();
                    // Set here so this branch runs only once; the pending URL, the loading-time
                    // analytics and the currency save all follow in that one pass.
                    this.m_Init = true;
                    if (!string.IsNullOrEmpty(m_OnOpenWithUrl))
                    {
                        PlatFormManager.Instance.OnOpenAppWithUrl(m_OnOpenWithUrl);
                    }
                    if (this.m_BeginLoading)
                    {
                        GameAnalysisManager.Instance.SendFinishMainLoading(this.m_LoadingTime);
                    }
                    UserDataManager.Instance.WriterToFile(UserDataType.CurrencyData);
                }
            }
        }
    }
}
