using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using PelviRio;

namespace Garvibex.UI
{
    /// <summary>
    /// The card of the seed chosen in the world tree's seed list: its name, fruit, reward and growing time,
    /// shown while the player picks a place to plant it.
    /// </summary>
    public class WorldTreeSeedInfo : UIPanelBase
    {
        public Text m_SeedName;

        public WorldTreeLvUpInfo m_Info;

        public void InitInfo(ItemData data)
        {
            // A null item or any type other than Seed leaves the panel hidden and its text
            // unchanged.
            if(data != null && data.ItemType == ItemType.Seed)
            {
                m_SeedName.text = data.ItemName;

                m_Info.InitInfo(data);

                ShowPanelDirect(UIPanelType.None, false);
            }
        }
    }

    public class SeedCompare : IComparer<EquipItemData>
    {
        /// <summary>
        /// Sorts by the reward item's type in ascending order, and within one type by higher star
        /// first. Any pair that is not two seeds compares equal.
        /// </summary>
        public int Compare(EquipItemData x, EquipItemData y)
        {
            int result = 0;

            if(x.ItemData.ItemType == ItemType.Seed && y.ItemData.ItemType == ItemType.Seed)
            {
                ItemData a = x.ItemData.GetSeedData().FruitRewardItem.Data;
                ItemData b = y.ItemData.GetSeedData().FruitRewardItem.Data;

                // Gives (typeA*10 - starX) - (typeB*10 - starY). For the same type with x at 3
                // stars and y at 5, it gives 2, so y sorts first.
                result = (int)a.ItemType * 10 - x.ItemData.ItemStar - (int)b.ItemType * 10 + y.ItemData.ItemStar;
            }

            return result;
        }
    }
}
