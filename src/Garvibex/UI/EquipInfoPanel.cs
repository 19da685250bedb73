/*
 * Fills an icon, name and description from item data, each field only if assigned; with no data it
 * shows the null icon, a fixed placeholder name and an empty description.
 */
using UnityEngine;

using UnityEngine.UI;
using PelviRio;

namespace Garvibex.UI
{
    public class EquipInfoPanel : MonoBehaviour
    {
        public Image m_EquipIcon;
        public Text m_EquipName;
        public Text m_EquipDes;

        /// <summary>
        /// If GetData returns null for this id, the placeholder branch below is shown.
        /// </summary>
        public void Init(int itemid)
        {
            var data = ItemDataManager.Instance.GetData(itemid);
            Init(data);
        }

        public void Init(ItemData data)
        {
            if (data == null)
            {
                if (m_EquipName != null)
                {
                    m_EquipName.text = "暂无套装";
                }
                if (m_EquipDes != null)
                {
                    m_EquipDes.text = string.Empty;
                }
                if (m_EquipIcon != null)
                {
                    m_EquipIcon.sprite = SpriteUtility.GetSprite(GameUtility.NullIconStr);
                }
            }
            else
            {
                if (m_EquipIcon != null)
                {
                    m_EquipIcon.sprite = SpriteUtility.GetSprite(data.ItemIcon);
                }
                if (m_EquipName != null)
                {
                    m_EquipName.text = data.ItemName;
                }
                if (m_EquipDes != null)
                {
                    m_EquipDes.text = data.ItemDes;
                }
            }
        }
    }

}
