/*
 * Sets up a card's two images: a type sprite chosen from the item type, and a family sprite named
 * after the block type's number, such as DivCard_3 for value 3. Only Weapon, Equipment and
 * Character have a type sprite name. ShowEffect switches the card's animation object on or off.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace Garvibex.UI
{
    public class DivCardItem : MonoBehaviour
    {
        public Image m_CardType;
        public Image m_CardFAM;
        public GameObject m_CardAnim;

        public void Init(ItemType cardType,BlockType cardFam)
        {
            string typestr = string.Empty;
            if (cardType == ItemType.Weapon)
            {
                typestr = "DivCard_Weapon";
            }
            else if (cardType == ItemType.Equipment)
            {
                typestr = "DivCard_Equip";
            }
            else if (cardType == ItemType.Character)
            {
                typestr = "DivCard_Char";
            }

            SpriteUtility.GetLocalizeSprite(m_CardType, typestr, false);
            SpriteUtility.GetLocalizeSprite(m_CardFAM, string.Format("DivCard_{0}", (int)cardFam), true);
        }

        public void ShowEffect(bool isshow)
        {
            m_CardAnim.SetActive(isshow);
        }
    }
}
