/*
 * Runs the timed slot-machine reward. RefreshRewardState enables the draw button only when three
 * things hold: the Slot activity exists, the clock is inside a reward window, and that window's
 * value is greater than the slot type stored for the user. OnDrawClick picks a random entry,
 * grants its item and records the window, then plays the matching animation with the screen
 * locked. After 2.5 seconds a timer hides the animation, unlocks the screen, shows the reward and
 * recomputes the button state.
 */
using UnityEngine;
using UnityEngine.UI;

using PelviRio;

namespace Garvibex.UI
{
    //老虎机的处理板块
    public class SlotPanel : UIPanelBase
    {
		//老虎机
        public Button m_Button;
		//抽取中
        public Text m_StateText;
		//老虎机动画
        public Animator m_SlotAnim;

		//老虎机按钮
        ButtonAutoSize m_ButtonUtility;

		//老虎机构造
        public SlotPanel()
        {

        }

		//面板刷新状态
        public override void InitPanelWithOutArg()
        {
			//老虎机的刷新状态
            RefreshRewardState();

			//隐藏老虎机动画的游戏物体
            m_SlotAnim.gameObject.SetActive(false);

            ShowPanel(UIPanelType.SlotPanel);
        }

        private void RefreshRewardState()
        {
            ActiveData slotActive = ActiveDataManager.Instance.GetActiveDataByType(ActiveType.Slot);

            // 0 means outside both windows, which keeps the button disabled whatever type is
            // stored.
            int slotReward = GetCanRewardData();

            //如果活动开启且处于领取时段
            if (slotActive != null && slotReward != 0)
            {
                // Example: at 20:00 slotReward is 10, so a stored type of 1 still allows a draw,
                // while a stored type of 10 does not.
                int type = UserDataManager.Instance.UserInfoData.GetSlotType();

                //如果当前时段的奖励还没领取过
                if (slotReward > type)
                {
                    m_StateText.text = GameUtility.GetString(StringType.Slot_ActiveCanReward);

                    EnableButton(true);
                }
                //已经领取过
                else
                {
                    m_StateText.text = GameUtility.GetString(StringType.Slot_RewardHadGet);

                    EnableButton(false);
                }
            }
            else
            {
                //活动未开启
                m_StateText.text = GameUtility.GetString(StringType.Slot_ActiveUnOpen);

                EnableButton(false);
            }
        }

        public void OnItemClick(int itemid)
        {
			//打开物品的信息界面
            GameUIManager.Instance.OpenItemInfo(itemid);
        }

        public void OnDrawClick()
        {
			//老虎机的数据
            var data = SlotDataManager.Instance.RandomOne();

            if (data != null)
            {
				//用户道具数据
                var item = new UserItemData(data.ItemId, data.ItemCount);
				//给用户增加物品
                UserDataManager.Instance.AddItem(item);
                
				//领取动作
                UserDataManager.Instance.UserInfoData.GetSlotReward(GetCanRewardData());

                // The item and the claim are recorded before the animation starts; the timer only
                // handles display and the final refresh.
                GameUIManager.Instance.LockScreen(true);

                ShowSlotAnim(data.SlotType);

				//计时器持续时间2.5秒
                UnityTimer.Instance.StartTimer(2.5f, () =>
                {
                    m_SlotAnim.gameObject.SetActive(false);

                    GameUIManager.Instance.LockScreen(false);

                    GameUIManager.Instance.OpenGetRewardPanel(item);

                    // Recomputed after the animation so the button and text show the claim just
                    // made.
                    RefreshRewardState();
                });

                GameUIManager.Instance.RefreshNewMask(NewMaskType.Slot);
            }
        }

        public override void OnExitButtonClick()
        {
            // Unlike the other handlers, exit plays no click sound.
            ClosePanel();
        }

		//启用或禁用按钮
        public void EnableButton(bool enable)
        {
			//按钮是否可交互
            m_Button.interactable = enable;

            if(m_ButtonUtility == null)
            {
                // The ButtonAutoSize lookup is cached on first use; if the button has none, only
                // interactable is set.
                m_ButtonUtility = m_Button.GetComponent<ButtonAutoSize>();
            }

            if(m_ButtonUtility != null)
            {
                m_ButtonUtility.SetDisable(!enable);
            }
        }
		
		//获取slot 数据数据
        int GetCanRewardData()
        {
            int Id = 0;

			//当前时间在14点到17点之间返回1
            var curTime = TimeManager.Instance.GetTimeNow();
            // Windows are half-open by hour: 14:00 to 16:59 gives 1, 19:00 to 21:59 gives 10, and
            // any other hour gives 0.
            if (curTime.Hour >= 14 && curTime.Hour < 17)
            {
                Id = 1;
            }
			//在19点到22点之间返回10
            else if (curTime.Hour >= 19 && curTime.Hour < 22)
            {
                Id = 10;
            }

            return Id;
        }

		//显示老虎机动画
        void ShowSlotAnim(SlotType type)
        {
            m_SlotAnim.gameObject.SetActive(true);

			//老虎机设置是几连抽
            string anim = string.Format("chou{0}", (int)type);
            m_SlotAnim.Play(anim);
        }
    }

}
