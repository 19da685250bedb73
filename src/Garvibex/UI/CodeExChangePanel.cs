/*
 * Redeems gift codes. OnOkButtonClick rejects empty input and codes already recorded as claimed.
 * It sends a code upper-cased to the server, behind a loading screen, if the code is in the local
 * reward table or is an eight-character alphanumeric private code. The answer arrives later
 * through CouponCodeRespondHandler, which this component subscribes to in Start and drops in
 * OnDestroy. CouponCodeRespond then hides the loading screen, checks validity and claim history
 * against the server's reply, grants the reward items, records the code and its group, and saves
 * the currency data.
 */
using System;
using System.Text.RegularExpressions;

using UnityEngine;
using UnityEngine.UI;


using PelviRio;

namespace Garvibex.UI
{
    public class CodeExChangePanel : UIPanelBase
    {
        public InputField m_Input;

        public CodeExChangePanel()
        {

        }

        void Start()
        {
            RegisterEvent();
        }

        void OnDestroy()
        {
            UnRegisterEvent();
        }

        void RegisterEvent()
        {
            EventSystem.Instance.CouponCodeRespondHandler += CouponCodeRespond;
        }

        void UnRegisterEvent()
        {
            if (EventSystem.Instance != null)
            {
                // The null check covers the case where the event system is already gone when this
                // object is destroyed.
                EventSystem.Instance.CouponCodeRespondHandler -= CouponCodeRespond;
            }
        }

        public void InitPanel()
        {
            // Clears any code left over from the previous opening.
            m_Input.text = string.Empty;

            ShowPanel(UIPanelType.CodeExChangePanel);
        }

        public void OnOkButtonClick()
        {
            AudioManager.Instance.PlayButtonClick();

            // The raw text is checked here untrimmed and in its typed case; only SendCmd
            // upper-cases it.
            string value = m_Input.text;
            if (!string.IsNullOrEmpty(value))
            {
                if (!UserDataManager.Instance.UserCurrencyData.IsCodeRewardGet(value))
                {
                    CodeRewardData data = CodeRewardDataManager.Instance.GetRewardDataByCode(value);
                    if (data != null)
                    {
                        SendCmd(value);
                    }
                    else
                    {
                        //检测是否为私人定制码
                        if(CheckPrivateCode(value))
                        {
                            // Example: "ab12CD34" is eight letters and digits, so it is sent as
                            // "AB12CD34" even though it is not in the local table; "ab12-CD3"
                            // fails the pattern and shows the error instead.
                            SendCmd(value);
                        }
                        else
                        {
                            GameUIManager.Instance.ShowMessage(StringType.CodeReward_ErrorCode);
                        }
                    }
                }
                else
                {
                    GameUIManager.Instance.ShowMessage(StringType.CodeReward_HadGetCode);
                }
            }
        }

        private void CouponCodeRespond(object obj, CouponCodeArg arg)
        {
            //关闭加载界面
            GameUIManager.Instance.ScreenLoading(false);
            // The input is cleared on every response, whether it succeeded or not.
            m_Input.text = string.Empty;

            if (arg.cmdSuccess && arg.cmd != null)
            {
                // IsValid 2 means already claimed and 1 goes on to the claim checks; any other
                // value falls to the error message below.
                if (arg.cmd.IsValid == 2)
                {
                    GameUIManager.Instance.ShowMessage(StringType.CodeReward_HadGetCode);
                    return;
                }

                if (arg.cmd.IsValid == 1)
                {
                    //如果这个码被使用过
                    if (UserDataManager.Instance.UserCurrencyData.IsCodeRewardGet(arg.cmd.CouponId))
                    {
                        // Repeats the claim check against the CouponId returned by the server, and
                        // the next branch also rejects a second code from an already claimed
                        // group.
                        GameUIManager.Instance.ShowMessage(StringType.CodeReward_HadGetCode);
                    }
                    else if (UserDataManager.Instance.UserCurrencyData.IsCodeGroupGet(arg.cmd.GroupId))
                    {
                        GameUIManager.Instance.ShowMessage(StringType.CodeReward_HadGetSameGroupCode);
                    }
                    else
                    {
                        if(arg.cmd.Type == "private")
                        {
                            // Only codes the server types as "private" get this extra
                            // GetCouponCodeRewardCmd; other valid codes are granted locally
                            // without it.
                            GetCouponCodeRewardCmd cmd = new GetCouponCodeRewardCmd();
                            cmd.UDID = UserDataManager.Instance.UserInfoData.UDID;
                            cmd.CouponId = arg.cmd.CouponId;
                            NetworkManager.Instance.Send(cmd);
                        }

                        // Records the code and group before granting items, so a repeated response
                        // for the same code is caught by the checks above.
                        UserDataManager.Instance.UserCurrencyData.AddCodeReward(arg.cmd.CouponId, arg.cmd.GroupId);

                        //奖励的道具
                        var attachment = GameUtility.GetUserItemDataByAttachment(arg.cmd.Reward);
                        //进行增加道具动作
                        UserDataManager.Instance.AddItem(attachment);
                        //打开获得道具的奖励面板
                        GameUIManager.Instance.OpenGetRewardPanel(attachment);

                        // Saves the currency data, including the claimed-code list just updated,
                        // after the items are added.
                        UserDataManager.Instance.WriterToFile(UserDataType.CurrencyData); 
                    }
                }
                else
                {
                    GameUIManager.Instance.ShowMessage(StringType.CodeReward_ErrorCode);
                }
            }
            else
            {
                GameUIManager.Instance.ShowMessage(StringType.CodeReward_ErrorCode);
            }
        }

        //发送cmd数据
        private void SendCmd(string input)
        {
            //转为大写
            input = input.ToUpper();

            // The server receives the upper-cased code together with the device id and channel id.
            FetchCouponCodeCmd cmd = new FetchCouponCodeCmd();
            cmd.UDID = UserDataManager.Instance.UserInfoData.UDID;
            cmd.CouponId = input;
            //渠道号
            cmd.ChannelId = PlatFormManager.Instance.GetChannelType();
            NetworkManager.Instance.Send(cmd);

            //显示加载界面
            GameUIManager.Instance.ScreenLoading(true, 15);
        }

        //检测是否为私人定制码
        private bool CheckPrivateCode(string input)
        {
            bool isValid = false;

            // Private codes must be exactly 8 characters and match the ASCII letters-and-digits
            // pattern; anything else returns false.
            if (input.Length == 8)
            {
                string pattern = "^[A-Za-z0-9]+$";
                Regex rg = new Regex(pattern);
                if (rg.IsMatch(input))
                {
                    isValid = true;
                }
            }

            return isValid;
        }

        public override void OnExitButtonClick()
        {
            AudioManager.Instance.PlayButtonClick();

            ClosePanel();
        }
    }
}
