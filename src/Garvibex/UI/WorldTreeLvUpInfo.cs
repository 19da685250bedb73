/*
 * Fills the seed detail card with the seed's icon, star row, fruit reward and grow time. Any item
 * that is not a seed leaves the card unchanged.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using PelviRio;

namespace Garvibex.UI
{
    public class WorldTreeLvUpInfo : MonoBehaviour
    {
        public Image m_FruitImage;

        public List<Image> m_Star;

        public Text m_RewardCount;

        public Image m_RewardImage;

        public Text m_RewardTime;

        public void InitInfo(ItemData data)
        {
            if(data != null && data.ItemType == ItemType.Seed)
            {
                m_FruitImage.sprite = SpriteUtility.GetSprite(data.ItemIcon);

                RefreshStar(data.ItemStar);

                SeedData seeddata = data.GetSeedData();

                m_RewardImage.sprite = SpriteUtility.GetSprite(seeddata.FruitRewardItem.Data.ItemIcon);

                m_RewardCount.text = seeddata.FruitRewardItem.Count.ToString();

                // GrowTime is in minutes. 150 becomes 2 h 30 min and uses the hour-and-minute
                // string, 120 uses the hour-only string, and 45 uses the no-hour string with the
                // full minute count.
                int hour = seeddata.GrowTime / 60;
                int min = seeddata.GrowTime % 60;
                if(hour > 0)
                {
                    if(min > 0)
                    {
                        m_RewardTime.text = string.Format(GameUtility.GetString(StringType.LvUpSystem_LeftTimeHadHour), hour, min);
                    }
                    else
                    {
                        m_RewardTime.text = string.Format(GameUtility.GetString(StringType.SeedInfo_RewardTimeOnlyHour), hour);
                    }
                }
                else
                {
                    m_RewardTime.text = string.Format(GameUtility.GetString(StringType.LvUpSystem_LeftTimeNoHour), seeddata.GrowTime);
                }
            }
        }

        /// <summary>
        /// Uses the same centred layout as WorldTreeFruit.RefreshStar: stars are 20 units apart,
        /// and even counts are shifted by half a step.
        /// </summary>
        void RefreshStar(int star)
        {
            int offset = 20;
            int a = star / 2;
            int posx = -(offset * a);

            if(star % 2 == 0)
            {
                posx += (int)(offset * 0.5f);
            }

            for(int i = 0; i < m_Star.Count; i++)
            {
                m_Star[i].enabled = i < star;

                m_Star[i].rectTransform.anchoredPosition = new Vector2(posx + i * offset, 0);
            }
        }
    }
}
