/*
 * Runs the settings screen and links its sub-panels. InitPanelWithOutArg fills in the name,
 * portrait and device id, sets whether the code button shows, and sets the music, sound and push
 * toggles before showing the panel. The button handlers play a click sound and then do one of
 * three things: open a child panel, flip a setting and redraw the toggle labels, or open a notice
 * or log-out confirmation. The rename and portrait panels call back into RefreshName and
 * RefreshPortrait after saving a change, so those two methods are part of their contract.
 */
namespace Garvibex.UI
{
    using UnityEngine;
    using UnityEngine.UI;

    using CodeStage.AntiCheat.ObscuredTypes;


    using PelviRio;

    //设置面板的相关信息
    public class SettingPanel : UIPanelBase
    {
        //设置的头像
        public Image m_Portrait;
        //唯一id
        public Text m_UDIDText;

        //名字的文本
        public Text m_NameText;

        //兑换码面板
        public CodeExChangePanel m_CodePanel;
        //弹出的头像和名字框
        public ChangePortraitPanel m_PortraitPanel;
        /// <summary>
        /// SettingPanel shows the rename and portrait panels itself after initialising them; the
        /// code, info and privacy panels show themselves inside their own InitPanel.
        /// </summary>
        public ChangeNamePanel m_ChangeNamePanel;
        public GameInfoPanel m_GameInfoPanel;
        public GamePPPanel m_GamePPPanel;

        //游戏设置的音乐，音量，推送
        public Image m_MusicCloseImage;
        /// <summary>
        /// Each close image is the inverse of its setting: enabled when that setting is off.
        /// </summary>
        public Image m_AudioCloseImage;
        public Image m_AppPushCloseImage;
        public Text m_MusicText;
        public Text m_AudioText;
        public Text m_AppPushText;

        /// <summary>
        /// Shown or hidden on every opening according to the OpenCodePanel config flag.
        /// </summary>
        public GameObject m_CodePanelButton;

		//设置构造
        public SettingPanel()
        {

        }

		//有其他类执行这个方法
        public override void InitPanelWithOutArg()
        {
			//刷新名称
            RefreshName();
			//刷新头像
            RefreshPortrait();

			//如果udid被赋值过
            if (UserDataManager.Instance.UserInfoData.HadUDID())
            {
                // Without a UDID the text keeps whatever it showed before.
                m_UDIDText.text = string.Format(GameUtility.GetString(StringType.Setting_UDIDText), UserDataManager.Instance.UserInfoData.UDID);
            }

			//打开激活码界面
            m_CodePanelButton.SetActive(GameConfigDataManager.Instance.OpenCodePanel);

            // Labels are read from UserInfoData, while the music and sound handlers act through
            // AudioManager; the redraw shows a change only as far as AudioManager writes it back
            // to UserInfoData.
            RefreshMusicAndAudio();
            
			//显示设置面板
            ShowPanel(UIPanelType.SettingPanel);
        }

		//刷新音乐和音效的开关状态
        void RefreshMusicAndAudio()
        {
			//如果音乐为真则显示打开音乐，否则显示关闭音乐
            m_MusicText.text = UserDataManager.Instance.UserInfoData.IsMusicOpen ? GameUtility.GetString(StringType.Setting_OpenMusic) : GameUtility.GetString(StringType.Setting_CloseMusic);
			//如果音效为真则显示打开音效。否则显示关闭音效
            m_AudioText.text = UserDataManager.Instance.UserInfoData.IsAudioOpen ? GameUtility.GetString(StringType.Setting_OpenAudio) : GameUtility.GetString(StringType.Setting_CloseAudio);
			//如果游戏通知为真则显示打开通知，否则显示关闭通知
            m_AppPushText.text = UserDataManager.Instance.UserInfoData.IsAppPushOpen ? GameUtility.GetString(StringType.Setting_OpenAppPush) : GameUtility.GetString(StringType.Setting_CloseAppPush);

			//音乐图片显示打开的状态
            m_MusicCloseImage.enabled = !UserDataManager.Instance.UserInfoData.IsMusicOpen;
			//音效图片显示打开状态
            m_AudioCloseImage.enabled = !UserDataManager.Instance.UserInfoData.IsAudioOpen;
			//游戏通知显示打开状态
            m_AppPushCloseImage.enabled = !UserDataManager.Instance.UserInfoData.IsAppPushOpen;
        }

		//刷新名称
        public void RefreshName()
        {
            // Called from ChangeNamePanel after a rename is saved.
            m_NameText.text = UserDataManager.Instance.UserInfoData.Name;
        }

        //刷新玩家的头像
        public void RefreshPortrait()
        {
            // Called from ChangePortraitPanel after a new portrait choice is saved.
            m_Portrait.sprite = UserDataManager.Instance.UserInfoData.GetMyPortrait();
        }

		//点击玩家姓名跳转到改变名称的界面
        public void OnChangeNameButtonClick()
        {
			//播放按钮音乐
            AudioManager.Instance.PlayButtonClick();

			//初始化改变名称
            m_ChangeNamePanel.InitPanel();
			//显示改变名称面板
            m_ChangeNamePanel.ShowPanel(UIPanelType.ChangeNamePanel);
        }

		//点击退出按钮
        public override void OnExitButtonClick()
        {
            AudioManager.Instance.PlayButtonClick();

            ClosePanel();
        }

		//修改有效码
        public void OnCodeChangeButtonClick()
        {
            AudioManager.Instance.PlayButtonClick();

			//初始化有效码面板
            m_CodePanel.InitPanel();
        }

		//点击改变头像按钮
        public void OnChangePortraitClick()
        {
			//播放音效
            AudioManager.Instance.PlayButtonClick();

			//初始化可用的头像数据
            m_PortraitPanel.Init();
			//显示更换头像的面板
            m_PortraitPanel.ShowPanel(UIPanelType.PortraitPanel);
        }
		
		//背景音乐的开关
        public void OnMusicButtonClick()
        {
            AudioManager.Instance.PlayButtonClick();

            // The else-if tests the negation of the first check, so exactly one of the two calls
            // runs per click.
            if (AudioManager.Instance.IsMusicOpen)
            {
                AudioManager.Instance.PauseBackgroundMusic();
            }
            else if (!AudioManager.Instance.IsMusicOpen)
            {
                AudioManager.Instance.Resume();
            }

            RefreshMusicAndAudio();
        }

		//音效的开关
        public void OnAudioButtonClick()
        {
            AudioManager.Instance.PlayButtonClick();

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

		//游戏通知的开关
        public void OnAppButtonClick()
        {
            AudioManager.Instance.PlayButtonClick();

            // Push is a plain flag flip on UserInfoData, with no AudioManager call, followed by a
            // redraw of the labels.
            UserDataManager.Instance.UserInfoData.IsAppPushOpen = !UserDataManager.Instance.UserInfoData.IsAppPushOpen;
            RefreshMusicAndAudio();
        }

		//游戏设置版本信息
        public void OnSecButtonClick()
        {
            AudioManager.Instance.PlayButtonClick();

			//初始化游戏设置版本信息
            m_GameInfoPanel.InitPanel();
        }

		//客服中心
        public void OnCusSerButtonClick()
        {
            AudioManager.Instance.PlayButtonClick();

			//显示客服提示
            GameUIManager.Instance.ShowMessage(StringType.Setting_CusSerTip);
        }

		//游戏通知详情
        public void OnGameNoticeButtonClick()
        {
			//公告数据
            UserNoticeData gameNoticeBoxData = UserDataManager.Instance.UserNoticeBoxData.GetGameNotice(true);

            // With no notice available, a tip message is shown instead of an empty panel.
            if (gameNoticeBoxData != null)
            {
				//游戏公告数据信息存储后发送到游戏公告显示
                GameUIManager.Instance.OpenGameNoticePanel(gameNoticeBoxData);
            }
            else
            {
				//如果没有游戏公告数据的话
                GameUIManager.Instance.ShowMessage(StringType.GameNotice_NoNoticeTip);
            }
        }

		//玩家退出登录，弹出确认框
        public void OnLogOutButtonClick()
        {
            // No click sound plays here; log-out happens only in the callback passed to the
            // confirmation box.
            GameUIManager.Instance.OpenConBox(StringType.Setting_LogOutTip, OnLogOutButtonOk);
        }

		//确认退出登录
        private void OnLogOutButtonOk()
        {
			//请求社交SDK登出
            PlatFormManager.Instance.SocialSDKCallLogOut();
        }

		//点击隐私政策
        public void OnPPButtonClick()
        {
            AudioManager.Instance.PlayButtonClick();

			//初始化游戏隐私版本
            m_GamePPPanel.InitPanel();
        }
    }
}
