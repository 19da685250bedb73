/*
 * Unlock dialog for the level the user is trying to open, offering three routes: enough friends,
 * coins, or enough stars. InitPanel reads the level's requirements, caches whether the friend and
 * star routes are already met, and fills the icons, slider and button labels. Each button then
 * acts on the cached flags, or on the current coin balance for the coin route, and either unlocks
 * the level and closes the dialog or sends the user to a panel where they can meet the need.
 */
namespace Garvibex.UI
{
    using PelviRio;
    using System.Collections.Generic;
    using UnityEngine;
    using UnityEngine.UI;

    public class UnLockPanel : UIPanelBase
    {
        /// <summary>
        /// One image per friend slot. Slots beyond the number of helping friends are hidden.
        /// </summary>
        public List<Image> m_FriendIcon;
        public Text m_FriendButtonText;
        public Text m_NeedCoin;
        public Slider m_StarSilder;
        public Text m_SilderText;
        public Text m_StarButtonText;
        private bool m_FriendCanUnLock;
        private bool m_StarCanUnLock;
        /// <summary>
        /// Coin cost cached from the level data. The coin route needs it to be above 0.
        /// </summary>
        private int m_NeedCoinValue;

        public override void InitPanelWithOutArg()
        {
            InitPanel();
        }

        /// <summary>
        /// If no unlock data exists for the level, no field is updated, but the panel is still
        /// shown.
        /// </summary>
        public void InitPanel()
        {
            UnLockLevelData data = UnLockLevelDataManager.Instance.GetData(Singleton<UserDataManager>.Instance.UserLevelData.TryUnLockLevel);
            if (data != null)
            {
                List<int> unLockFriend = Singleton<UserDataManager>.Instance.UserLevelData.GetUnLockFriend(data.Id);
                // Three or more helping friends are enough for the friend route. With fewer, the
                // button asks for more friends instead.
                if (unLockFriend.Count >= 3)
                {
                    this.m_FriendCanUnLock = true;
                    this.m_FriendButtonText.text = "解锁";
                }
                else
                {
                    this.m_FriendCanUnLock = false;
                    this.m_FriendButtonText.text = "邀请";
                }
                for (int i = 0; i < this.m_FriendIcon.Count; i++)
                {
                    bool flag2 = i < unLockFriend.Count;
                    this.m_FriendIcon[i].enabled = flag2;
                    if (flag2)
                    {
                        this.m_FriendIcon[i].sprite = SpriteUtility.GetPortrait(unLockFriend[i]);
                    }
                }
                this.m_NeedCoin.text = data.NeedCoin.ToString();
                this.m_NeedCoinValue = data.NeedCoin;
                int aLLStarCount = Singleton<UserDataManager>.Instance.UserLevelData.GetALLStarCount();
                // A NeedStar of 0 always takes this branch, so the ratio below never divides by
                // zero. For example, 12 stars against 30 needed gives a slider value of 0.4 and
                // the text 12/30.
                if (aLLStarCount >= data.NeedStar)
                {
                    this.m_StarCanUnLock = true;
                    this.m_StarSilder.value = 1f;
                    this.m_StarButtonText.text = "解锁";
                }
                else
                {
                    this.m_StarCanUnLock = false;
                    this.m_StarSilder.value = ((float) aLLStarCount) / ((float) data.NeedStar);
                    this.m_StarButtonText.text = "前往";
                }
                this.m_SilderText.text = $"{aLLStarCount.ToString()}/{data.NeedStar.ToString()}";
            }
            this.ShowPanel(UIPanelType.UnLockPanel, true, true);
        }

        public void OnFriendUnLockClick()
        {
            Singleton<AudioManager>.Instance.PlayButtonClick();
            if (this.m_FriendCanUnLock)
            {
                Singleton<UserDataManager>.Instance.UserLevelData.UnLockLevel();
                this.ClosePanel();
            }
            else
            {
                Singleton<GameUIManager>.Instance.OpenFriendRequestPanel(NoticeType.RequestUnLockNotice);
            }
        }

        /// <summary>
        /// The coin balance is checked at click time, not from the cached state. The coins are
        /// deducted before the unlock.
        /// </summary>
        public void OnCoinUnLockClick()
        {
            Singleton<AudioManager>.Instance.PlayButtonClick();
            if ((Singleton<UserDataManager>.Instance.UserCurrencyData.Coin >= this.m_NeedCoinValue) && (this.m_NeedCoinValue > 0))
            {
                Singleton<UserDataManager>.Instance.AddCoin(-this.m_NeedCoinValue, true, true);
                Singleton<UserDataManager>.Instance.UserLevelData.UnLockLevel();
                this.ClosePanel();
            }
            else
            {
                Singleton<GameUIManager>.Instance.OpenCoinNotEnoughPanel(OpenConxBoxType.Default, 0);
            }
        }

        /// <summary>
        /// When the star route is not met, the level map jumps to the first level in the unlock
        /// scene that does not have three stars, and then the dialog closes. This looks up
        /// UnLockLevelId, while InitPanel uses TryUnLockLevel.
        /// </summary>
        public void OnStarUnLockClick()
        {
            Singleton<AudioManager>.Instance.PlayButtonClick();
            if (this.m_StarCanUnLock)
            {
                Singleton<UserDataManager>.Instance.UserLevelData.UnLockLevel();
                this.ClosePanel();
            }
            else
            {
                UnLockLevelData data = UnLockLevelDataManager.Instance.GetData(Singleton<UserDataManager>.Instance.UserLevelData.UnLockLevelId);
                if (data != null)
                {
                    RefreshCurrentLevelArg arg = new RefreshCurrentLevelArg();
                    arg.Levelid = LevelDataManager.Instance.GetFirstNot3StarLevelInLevelScene(data.UnLockLevelScene);
                    Singleton<EventSystem>.Instance.FireRefreshCurrentLevelEvent(this, arg);
                }
                this.ClosePanel();
            }
        }

        public void OnExitButtonClick()
        {
            Singleton<AudioManager>.Instance.PlayButtonClick();
            this.ClosePanel();
        }
    }
}
