/*
 * Lets the player rename their character. InitPanel fills the input field with the stored name.
 * OnOkButtonClick cleans the typed text and rejects it if it is empty, longer than six characters,
 * unchanged or contains a sensitive word. Otherwise it saves the name locally, sends it to the
 * server and refreshes the owning SettingPanel before closing. The name is written to the user
 * data first, and the server command then reads it back from there.
 */
using System.Text.RegularExpressions;

using UnityEngine;
using UnityEngine.UI;

using CodeStage.AntiCheat.ObscuredTypes;

using PelviRio;

namespace Garvibex.UI
{
    //人物改名的panel
    //这些声明的东西可以在unity3d拖动赋值
    public class ChangeNamePanel : UIPanelBase
    {   
        //string型输入框
        public InputField m_NameText;
        //设置panel
        public SettingPanel m_Manager;


        public ChangeNamePanel()
        {
           
        }

		//初始化整个panel
        public void InitPanel()
        {
            // SettingPanel calls this before showing the panel, so the field starts from the saved
            // name rather than from the last text typed.
            m_NameText.text = UserDataManager.Instance.UserInfoData.Name;
        }

		//确定按键
        public void OnOkButtonClick()
        {
            //播放按钮音效
            AudioManager.Instance.PlayButtonClick();

			//string名称
            string value = m_NameText.text.Trim();
			//正则表达式，去除代理对字符（如表情符号）
            value = Regex.Replace(value, @"\p{Cs}", string.Empty);
			//名称赋值给输入框
            m_NameText.text = value;
			//如果名称输入是空的
            if (string.IsNullOrEmpty(value))
            {
                // The empty check runs after trimming and surrogate removal, so a name made only
                // of spaces and emoji ends up empty and lands here.
                GameUIManager.Instance.ShowMessage(StringType.ChangeName_NullName);
            }
			//玩家输入名称如果长度大于6，显示输入最多6个字符
            else if (value.Length > 6)
            {
                // Length counts UTF-16 characters after trimming and stripping; for example, two
                // spaces, "Ab" and one emoji become "Ab", length 2, which passes.
                GameUIManager.Instance.ShowMessage(StringType.ChangeName_MaxLenght);
            }
			//输入的名称和原先命令相同的话
            else if ((ObscuredString)value == UserDataManager.Instance.UserInfoData.Name)
            {
                // An unchanged name closes the panel without saving, sending or logging anything.
                ClosePanel();
            }
			//输入的名称以及单词含有敏感词
            else if(SensitiveWordsDataManager.Instance.IsWordsHadSensitiveWords(value))
            {
                // Sensitive words are checked last, after all the cheaper checks have passed.
                GameUIManager.Instance.ShowMessage(StringType.ChangeName_SensitiveName);
            }
            else
            {
                //获取用户信息数据输入的用户名
                UserDataManager.Instance.UserInfoData.Name = value;
				//给输入的名称保存到本地数据文件中
                UserDataManager.Instance.WriterToFile(UserDataType.InfoData);

				//读取保存后的名称
                value = UserDataManager.Instance.UserInfoData.Name;
				//命令数据，改名命令
                ChangeNameCmd cmd = new ChangeNameCmd();
				//获取udid
                cmd.UDID = UserDataManager.Instance.UserInfoData.UDID;
				//获取用户输入的用户名
                cmd.NewName = UserDataManager.Instance.UserInfoData.Name;
				//网络管理器发送命令
                NetworkManager.Instance.Send(cmd);
				//刷新设置板块的名称
                m_Manager.RefreshName();
                //玩家改名的日志
                GameAnalysisManager.Instance.ChangeName();

				//关闭panel
                ClosePanel();
            }
        }

		//取消按钮
        public void OnCancelButtonClick()
        {
            // Cancel discards the typed text; the next InitPanel call reloads the stored name.
            AudioManager.Instance.PlayButtonClick();

            ClosePanel();
        }
    }

}
