/*
 * Tints a row of block-type icons for one character, white where the type applies and the
 * semi-transparent Hide color where it does not. Init(int) builds the character data, using
 * HeroData for heroes, and passes it to Init(GameCharacterData). That method first fills a fixed
 * type order, then lights each icon whose type the hero has, or only the icon for a non-hero's
 * weapon type.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
namespace Garvibex.UI
{
    public class CharBlockTypeInfoPart : MonoBehaviour
    {
        /// <summary>
        /// Slot order: image i in m_BlockType shows m_TypeList[i].
        /// </summary>
        private List<BlockType> m_TypeList = new List<BlockType>();
        public List<Image> m_BlockType;
        public Color Hide = new Color(1, 1, 1, 0.5f);
        public void Init(int charid)
        {
            GameCharacterData data = new GameCharacterData(charid);
            Init(data.Data.IsHero ? new HeroData(charid) : data);
        }
        public void Init(GameCharacterData data)
        {
            InitTypeListData();
            if (data.Data.IsHero)
            {
                // Init(int) supplies HeroData for heroes, so this cast finds AllBlockType there.
                HeroData herodata = data as HeroData;
                List<BlockType> alltypes = herodata.AllBlockType;
                for (int i = 0; i < m_BlockType.Count; i++)
                {
                    bool isFind = false;
                    for (int socketindex = 0; socketindex < alltypes.Count; socketindex++)
                    {
                        if (alltypes[socketindex] == m_TypeList[i])
                        {
                            isFind = true;
                            break;
                        }
                    }
                    if (isFind)
                    {
                        m_BlockType[i].color = Color.white;
                    }
                    else
                    {
                        m_BlockType[i].color = Hide;
                    }
                }
            }
            else
            {
                BlockType type = data.GetWeaponBlockType();
                // FindIndex gives -1 for an unlisted type, so no image is lit.
                int index = m_TypeList.FindIndex((BlockType s) =>
                {
                    return s == type;
                });
                for (int typeindex = 0; typeindex < m_BlockType.Count; typeindex++)
                {
                    // A type of 0 lights nothing; for Wizard, index is 2, so only image 2 turns
                    // white.
                    if (type != 0 && index == typeindex)
                    {
                        m_BlockType[typeindex].color = Color.white;
                    }
                    else
                    {
                        m_BlockType[typeindex].color = Hide;
                    }
                }
            }
        }
        private void InitTypeListData()
        {
            // Skipping refill on later Init calls keeps the seven types from being appended again.
            if (m_TypeList.Count == 0)
            {
                m_TypeList.Add(BlockType.Supporter);
                m_TypeList.Add(BlockType.Assassin);
                m_TypeList.Add(BlockType.Wizard);
                m_TypeList.Add(BlockType.Sniper);
                m_TypeList.Add(BlockType.Warrior);
                m_TypeList.Add(BlockType.Healer);
                m_TypeList.Add(BlockType.Black);
            }
        }
    }
}
