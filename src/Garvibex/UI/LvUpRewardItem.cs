/*
 * Displays one level-up reward slot in one of two ways: a full package item built from user item
 * data, or a bare icon looked up by item id. It tracks that item id and toggles a can-get
 * highlight image.
 */
namespace Garvibex.UI
{
    using PelviRio;
    using UnityEngine;
    using UnityEngine.UI;
    using PelviRio.UI;
    using DG.Tweening;

    public class LvUpRewardItem : MonoBehaviour
    {
        public Image m_Item;
        public PackageItem m_PackageItem;
        public Image m_CanGetAnim;

        private int m_Itemid;

        public int Itemid
        {
            get { return m_Itemid; }
        }

        public void InitLvUpItem(UserItemData itemdata, bool canget, Callback<EquipItemData> callback)
        {
            // With null data, the package item and the stored id are left unchanged, and only the
            // highlight is updated.
            if (itemdata != null)
            {
                m_PackageItem.InitItem(new PackageItemData(itemdata, callback));
                m_PackageItem.Refresh();
                m_Itemid = (int)itemdata.ItemId;
            }
            RefreshCanGet(canget);
        }

        /// <summary>
        /// Resets the id to 0 and hides the highlight, but leaves the displayed icon as it is.
        /// </summary>
        public void Clear()
        {
            m_Itemid = 0;
            RefreshCanGet(false);
        }

        public void InitLearnItem(int learnitemid, bool canget)
        {
            ItemData data = ItemDataManager.Instance.GetData(learnitemid);

            // An unknown id leaves the previous id and icon in place.
            if (data != null)
            {
                m_Itemid = learnitemid;
                m_Item.sprite = SpriteUtility.GetSprite(data.ItemIcon);
                // The icon starts at zero scale, and DOTween grows it to full size over 0.2
                // seconds.
                m_Item.rectTransform.localScale = Vector3.zero;
                m_Item.rectTransform.DOScale(1.0f, 0.2f);
            }

            RefreshCanGet(canget);
        }

        private void RefreshCanGet(bool canget)
        {
            m_CanGetAnim.enabled = canget;
        }
    }
}
