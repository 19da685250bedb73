using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using PelviRio;

namespace Garvibex.UI
{
    public class SeedCompare : IComparer<EquipItemData>
    {
        public int Compare(EquipItemData x, EquipItemData y)
        {
            int result = 0;

            if(x.ItemData.ItemType == ItemType.Seed && y.ItemData.ItemType == ItemType.Seed)
            {
                ItemData a = x.ItemData.GetSeedData().FruitRewardItem.Data;
                ItemData b = y.ItemData.GetSeedData().FruitRewardItem.Data;

                result = (int)a.ItemType * 10 - (int)x.ItemData.ItemStar - (int)b.ItemType * 10 + (int)y.ItemData.ItemStar;
            }

            return result;
        }
    }
}
