/*
 * Shows a floating detail popup for one EquipItemData: its name, its description and one action
 * button. The owning panel positions the popup with GetPanelHalfSize and SetArrow, then calls
 * InitInfo to fill and show it. Pressing the button hands the same item back through the stored
 * callback.
 */
using PelviRio;
using UnityEngine;
using UnityEngine.UI;

namespace Garvibex.UI
{
    public class PackageInfo : UIPanelBase
    {
        public Text m_ItemName;
        public Text m_ItemInfo;
        public Text m_ButtonText;
        public Button m_Button;
        public RectTransform m_Rect;
        public RectTransform m_Arrow;

        private EquipItemData m_ItemData;
        private Callback<EquipItemData> m_CallBack;

        private Vector3 m_HalfSize = new Vector3();
        private bool m_InitSize = false;

        /// <summary>
        /// A null item is ignored: the popup is not shown and the previously stored callback is
        /// kept.
        /// </summary>
        public void InitInfo(EquipItemData data, Callback<EquipItemData> callback)
        {
            m_ItemData = data;
            if (m_ItemData != null)
            {
                m_CallBack = callback;
                RefreshPanel();
                ShowPanel(UIPanelType.PackageInfoPanel, false, false);
            }
        }

        /// <summary>
        /// States are checked before types. CanCompound and CanCollect always get a button. State
        /// None gets Use for RandomItem or EnergyItem, or the seed level-up label for a Seed with a
        /// nonzero CompoundItemId. Every other case ends with an empty label and a hidden button.
        /// </summary>
        private void RefreshPanel()
        {
            m_ItemName.text = m_ItemData.ItemData.ItemName;
            m_ItemInfo.text = m_ItemData.ItemData.ItemDes;

            string btnstring = string.Empty;
            bool showbtn = false;

            if (m_ItemData.ItemState == EquipState.CanCompound)
            {
                btnstring = GameUtility.GetString(StringType.ItemInfo_Compound);
                showbtn = true;
            }
            else if (m_ItemData.ItemState == EquipState.CanCollect)
            {
                btnstring = GameUtility.GetString(StringType.ItemInfo_Collect);
                showbtn = true;
            }
            else if (m_ItemData.ItemState == EquipState.None)
            {
                if (m_ItemData.ItemData.ItemType == ItemType.RandomItem)
                {
                    btnstring = GameUtility.GetString(StringType.ItemInfo_Use);
                    showbtn = true;
                }
                else if (m_ItemData.ItemData.ItemType == ItemType.EnergyItem)
                {
                    btnstring = GameUtility.GetString(StringType.ItemInfo_Use);
                    showbtn = true;
                }
                else if (m_ItemData.ItemData.ItemType == ItemType.Seed && m_ItemData.ItemData.GetSeedData().CompoundItemId != 0)
                {
                    btnstring = GameUtility.GetString(StringType.ItemInfo_SeedLvUp);
                    showbtn = true;
                }
            }

            m_ButtonText.text = btnstring;
            m_Button.gameObject.SetActive(showbtn);
        }

        public void OnClick()
        {
            if (m_CallBack != null)
            {
                m_CallBack(m_ItemData);
            }
        }

        /// <summary>
        /// Returns half the rect size with 20 added to the height, so the popup sits that far above
        /// the slot; a sizeDelta of 300 by 200 gives (150, 120, 0).
        /// </summary>
        public Vector3 GetPanelHalfSize()
        {
            if (!m_InitSize)
            {
                m_HalfSize = new Vector3(m_Rect.sizeDelta.x * 0.5f, m_Rect.sizeDelta.y * 0.5f + 20f, 0f);
            }
            return m_HalfSize;
        }

        /// <summary>
        /// Moves only the arrow's x so a popup shifted sideways still points at its slot.
        /// </summary>
        public void SetArrow(float x)
        {
            m_Arrow.anchoredPosition = new Vector2(x, m_Arrow.anchoredPosition.y);
        }

        /// <summary>
        /// The base close runs only while shown, so the owner's frequent close requests do nothing
        /// when the popup is already hidden.
        /// </summary>
        public override void ClosePanel()
        {
            if (m_IsPanelShow)
            {
                base.ClosePanel();
            }
        }   
    }
}
