/*
 * Shows local and server values for level progress, cash and coin side by side and lets the player
 * choose which copy to keep. Init must be called with the server values to fill the texts and open
 * the panel. Each button first asks for confirmation, then closes the box and calls
 * UserDataManager: Button1 copies web data to local, and Button2 copies local data to web.
 */
namespace Garvibex.UI
{
    using PelviRio;
    using UnityEngine;
    using UnityEngine.UI;

    public class SyncSocialPanel : UIPanelBase
    {
        public Text m_Content;
        public Text m_LocalLevel;
        public Text m_LocalCash;
        public Text m_LocalCoin;
        public Text m_WebLevel;
        public Text m_WebCash;
        public Text m_WebCoin;
        public Text m_Button1Text;
        public Text m_Button2Text;

        public void Button1Click()
        {
            GameUIManager.Instance.OpenConBox(StringType.SyncSocial_DownLoadTip, new Callback(this.Button1Ok));
        }

        private void Button1Ok()
        {
            GameUIManager.Instance.CloseConBox();
            UserDataManager.Instance.SyncWebToLocal();
        }

        public void Button2Click()
        {
            GameUIManager.Instance.OpenConBox(StringType.SyncSocial_UpLoadTip, new Callback(this.Button2Ok));
        }

        private void Button2Ok()
        {
            GameUIManager.Instance.CloseConBox();
            UserDataManager.Instance.SyncLocalToWeb();
        }

        public void Close()
        {
            base.ClosePanel();
        }

        /// <summary>
        /// The argument order is progress, coin, cash, which differs from the order of the cash and
        /// coin text fields; the local level comes from CurrentLevelIndex.
        /// </summary>
        public void Init(int serverprogress, int servercoin, int servercash)
        {
            this.m_LocalLevel.text = UserDataManager.Instance.UserLevelData.CurrentLevelIndex.ToString();
            this.m_LocalCash.text = UserDataManager.Instance.UserCurrencyData.Cash.ToString();
            this.m_LocalCoin.text = UserDataManager.Instance.UserCurrencyData.Coin.ToString();
            this.m_WebLevel.text = serverprogress.ToString();
            this.m_WebCoin.text = servercoin.ToString();
            this.m_WebCash.text = servercash.ToString();
            this.m_Button1Text.text = GameUtility.GetString(StringType.Download);
            this.m_Button2Text.text = GameUtility.GetString(StringType.Upload);
            base.ShowPanel(UIPanelType.SyncSocialPanel, true, false);
        }
    }
}
