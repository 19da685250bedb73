/*
 * Exchanges the player's diamonds for coins. InitPanelWithOutArg fills both labels from the
 * diamond balance and shows the panel. The exchange button, when the balance is positive, opens
 * the reward panel for a coin item whose amount is the diamond count, runs DiamondExChangeCoin and
 * closes; otherwise it shows a no-diamond message.
 */
using UnityEngine;
using PelviRio;
using UnityEngine.UI;

namespace Garvibex.UI
{
	public class DiamondExPanel : UIPanelBase
	{
		public Text m_CoinValue;
		public Text m_DiamondValue;

		public DiamondExPanel()
		{
		} // constructor 

		public override void InitPanelWithOutArg()
		{
			this.m_CoinValue.text = UserDataManager.Instance.UserCurrencyData.Diamond.ToString();
			this.m_DiamondValue.text = UserDataManager.Instance.UserCurrencyData.Diamond.ToString();
			this.ShowPanel(UIPanelType.DiamondExPanel, true);
		} // InitPanelWithOutArg ()

		public void ExChangeButtonClick()
		{
			if (UserDataManager.Instance.UserCurrencyData.Diamond > 0)
			{
				// The reward panel is opened with the diamond count read before
				// DiamondExChangeCoin runs, which matters if that call changes the balance.
				GameUIManager.Instance.OpenGetRewardPanel(new UserItemData(GameUtility.CoinItemId, (int)UserDataManager.Instance.UserCurrencyData.Diamond),false);
				UserDataManager.Instance.UserCurrencyData.DiamondExChangeCoin();
				this.ClosePanel();
			}
			else
			{
				GameUIManager.Instance.ShowMessage(StringType.VERFIY_DiamondEx_NoDiamond);
			}
		}
	} // class DiamondExPanel
}
