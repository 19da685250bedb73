/*
 * Shows one received reward as a package item whose click opens the item info panel, toggles a
 * double-drop tip, and plays the reward sound.
 */
namespace Garvibex.UI
{
    using PelviRio;

    public class GetRewardPanel : UIPanelBase
    {
        public PackageItem m_PackageItem;
        public UnityEngine.GameObject m_DoubleDropTip;

        public void InitPanel(GetRewardItem data)
        {
            // Piece data takes precedence over the plain item data when both are present.
            if (data.pieceData != null)
            {
                this.m_PackageItem.InitItem(new PackageItemData(data.pieceData, new Callback<EquipItemData>(Singleton<GameUIManager>.Instance.OpenItemInfo), -1));
            }
            else
            {
                this.m_PackageItem.InitItem(new PackageItemData(data.data, new Callback<EquipItemData>(Singleton<GameUIManager>.Instance.OpenItemInfo), -1));
            }
            this.m_DoubleDropTip.SetActive(data.isDoubleDrop);
            base.ShowPanel(UIPanelType.GetRewardPanel, true, true);
            Singleton<AudioManager>.Instance.Play(AudioType.Audio_GetReward);
        }

        /// <summary>
        /// Closes without the button click sound that the other panels play.
        /// </summary>
        public override void OnExitButtonClick()
        {
            base.ClosePanel();
        }
    }
}
