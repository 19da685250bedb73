using System.Collections.Generic;

namespace Garvibex
{
    /// <summary>
    /// The draw of the divination.
    /// </summary>
    public class DivinationDataManager : LotteryDataBase<DivinationData>
    {
        private DivinationDataManager() { }

        /// <summary>
        /// Built once, when the type is first used; the private constructor makes this the only
        /// instance.
        /// </summary>
        private static DivinationDataManager m_Instance = new DivinationDataManager();

        public static DivinationDataManager Instance
        {
            get { return m_Instance; }
        }

        /// <summary>
        /// Draws one item as the day's divination card has it: the card raises the percent of each row of its item type
        /// by that type's DivCard*RP, and of each row of a piece of such an item by DivCardPieceRP (GameConfigData).
        /// The percents are set anew at each draw, as the card (DivLotteryDrawNeedRefresh) or the player's level may change.
        /// </summary>
        public new UserItemData RandomOne()
        {
            // With no card held both stay None, so GetCardRaise adds 0 to every row.
            ItemType card = ItemType.None;
            BlockType family = BlockType.None;
            if (UserDataManager.Instance.UserInfoData.IsHadDivCard())
            {
                UserDataManager.Instance.UserInfoData.GetDivCardInfo(out card, out family);
            }
            int level = UserDataManager.Instance.UserLevelData.CurrentLevelIndex;
            foreach (KeyValuePair<int, CSVData> kv in m_DataList)
            {
                DivinationData data = kv.Value as DivinationData;
                // Rebuilt from the level percent on every draw, so an earlier card's raise never
                // stacks. E.g. a level percent of 10 plus a raise of 5 gives 15.
                data.RealPercent = data.GetLevelPercent(level) + GetCardRaise(data.ItemId, card);
            }
            // Cleared here because the percents were just rebuilt for the current card.
            UserDataManager.Instance.UserInfoData.DivLotteryDrawNeedRefresh = false;
            // RandomOne hides the base method with new and does not override it. A call through a
            // LotteryDataBase<DivinationData> reference skips the card raise.
            return base.RandomOne();
        }

        /// <summary>
        /// A piece counts as the item it compounds into, so a weapon piece matches a Weapon card
        /// and gets DivCardPieceRP. Returns 0 when no card is held, or when the item or its
        /// compound item is not found.
        /// </summary>
        private int GetCardRaise(int itemId, ItemType card)
        {
            ItemData item = ItemDataManager.Instance.GetData(itemId);
            bool piece = item != null && item.ItemType == ItemType.Piece;
            if (piece)
            {
                item = ItemDataManager.Instance.GetData(item.GetPieceData().CompoundItemId);
            }
            if (item == null || card == ItemType.None || item.ItemType != card)
            {
                return 0;
            }
            if (piece)
            {
                return GameConfigDataManager.Instance.DivCardPieceRP;
            }
            if (card == ItemType.Weapon)
            {
                return GameConfigDataManager.Instance.DivCardWeaponRP;
            }
            // Any other matching card type gets DivCardCharRP, not only Character.
            return card == ItemType.Equipment ? GameConfigDataManager.Instance.DivCardEquipRP : GameConfigDataManager.Instance.DivCardCharRP;
        }
    }
}
