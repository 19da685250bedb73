/*
 * Draws one slot of the package grid from a PackageItemData: icon, count, state tip, star row,
 * piece mask and compound particle effect. With no data or an item Id of 0 it draws a blank slot
 * instead. The grid hands data in through InitItem, which redraws only on a relevant change.
 * Clicks on the slot and its addition button are forwarded to the data object, which calls back
 * whatever built it. The highlight is switched from outside through SelectItem.
 */
using System.Collections.Generic;
using PelviRio;
using UnityEngine;
using UnityEngine.UI;

namespace Garvibex.UI
{
    public class PackageItem : PelviRio.UI.DragItem
    {
        public Image m_PieceMaskImage;
        public Mask m_PieceMask;
        public Image m_Image;
        public Image m_ItemBg;
        public Image m_IconFrame;
        public Text m_Count;
        public Image m_TodayTip;
        public GameObject m_AdditionBtn;
        public RewardItemSprite m_SelectImage;
        public RewardItemSprite m_TipText;
        public RewardItemText m_Tiptext;
        public List<RewardItemSprite> m_PieceChangeSprite;
        public List<Image> m_Star;

        private PackageItemData m_Data;

        public PackageItemData Data { get { return m_Data; } }

        private GameObject m_CompoundEffect;

        public override void ClearData()
        {
            m_Data = null;
        }

        public override void InitItem(PelviRio.UI.IDragItemData data)
        {
            PackageItemData time = ((PackageItemData)data);
            // Redraws only when there is no current data, or when the equip item id, count or
            // compound-effect flag differs; a change of ItemState alone keeps the old drawing.
            if (m_Data == null || (m_Data != null && (m_Data.Data.EquipItemId != time.Data.EquipItemId || m_Data.Data.EquipItemCount != time.Data.EquipItemCount || m_Data.ShowCompoundEffect != time.ShowCompoundEffect)))
            {
                m_Data = time;
                Refresh();
            }
        }

        public override void Refresh()
        {
            // Item Id 0 is treated like missing data and takes the blank branch.
            if (m_Data != null && m_Data.Data.ItemData.Id != 0)
            {
                m_Image.enabled = true;

                bool isPiece = m_Data.Data.ItemData.ItemType == ItemType.Piece;
                m_PieceMask.enabled = isPiece;
                m_PieceMaskImage.enabled = isPiece;

                // A limit of zero or less means unbounded. For pieces it also picks the look:
                // CanReward when unbounded and Complete otherwise. Non-pieces stay InProgress.
                int limitecount = m_Data.Data.EquipItemLimiteCount;

                UIRewardType rtype = UIRewardType.InProgress;
                if (isPiece)
                {
                    if (limitecount <= 0)
                    {
                        rtype = UIRewardType.CanReward;
                    }
                    else
                    {
                        rtype = UIRewardType.Complete;
                    }
                }
                GameUIManager.Instance.ChangeAllRewardUIType(m_PieceChangeSprite, rtype);

                m_Image.sprite = SpriteUtility.GetSprite(m_Data.Data.ItemData.ItemIcon);

                int count = m_Data.Data.EquipItemCount;
                // Unbounded counts show the bare number, or nothing for zero; bounded counts show
                // count over limit, so 3 and 10 give "3/10".
                if (limitecount <= 0)
                {
                    if (count > 0)
                    {
                        m_Count.text = count.ToString();
                    }
                    else
                    {
                        m_Count.text = string.Empty;
                    }
                }
                else
                {
                    m_Count.text = count + "/" + limitecount;
                }

                if (m_AdditionBtn != null)
                {
                    // The plus button needs an addition callback and a count below the limit, so
                    // an unbounded item with a non-negative count never shows it.
                    if (m_Data.ContainAdditionCb() && count < limitecount)
                    {
                        m_AdditionBtn.SetActive(true);
                    }
                    else
                    {
                        m_AdditionBtn.SetActive(false);
                    }
                }

                bool istipvisable = false;
                // Only Equipped, CanCompound and CanCollect show the tip, with the Complete,
                // CanReward and InProgress looks respectively. The looks are forced so they are
                // reapplied even when the type is unchanged.
                switch (m_Data.Data.ItemState)
                {
                    case EquipState.Equipped:
                        istipvisable = true;
                        m_TipText.SetRewardType(UIRewardType.Complete, true);
                        m_Tiptext.m_Text.text = GameUtility.GetString(StringType.PackageItem_Tip_HadEquip);
                        m_Tiptext.SetRewardType(UIRewardType.Complete, true);
                        break;
                    case EquipState.CanCompound:
                        istipvisable = true;
                        m_TipText.SetRewardType(UIRewardType.CanReward, true);
                        m_Tiptext.m_Text.text = GameUtility.GetString(StringType.PackageItem_Tip_CanCompound);
                        m_Tiptext.SetRewardType(UIRewardType.CanReward, true);
                        break;
                    case EquipState.CanCollect:
                        istipvisable = true;
                        m_TipText.SetRewardType(UIRewardType.InProgress, true);
                        m_Tiptext.m_Text.text = GameUtility.GetString(StringType.PackageItem_Tip_CanSearch);
                        m_Tiptext.SetRewardType(UIRewardType.InProgress, true);
                        break;
                }

                m_TipText.gameObject.SetActive(istipvisable);

                bool typevisable = m_Data.Data.ItemState == EquipState.Today;
                m_TodayTip.enabled = typevisable;

                // Stars are 20 apart and centred on x 0. With n stars, the first sits at -20 * (n
                // / 2), plus 10 when n is even. So 3 stars sit at -20, 0, 20, and 4 stars at -30,
                // -10, 10, 30. Every star is repositioned, but only the first n are enabled.
                int starsize = 20;
                int staritemcount = m_Data.Data.ItemData.ItemStar;
                bool isdouble = staritemcount % 2 == 0;
                int staritempair = staritemcount / 2;
                int startriplemodule = 0 - starsize * staritempair;

                if (isdouble)
                {
                    startriplemodule += (int)(starsize * 0.5f);
                }

                for (int i = 0; i < m_Star.Count; i++)
                {
                    bool visable = i < staritemcount;
                    m_Star[i].enabled = visable;
                    m_Star[i].rectTransform.anchoredPosition = new Vector2(startriplemodule + i * starsize, 0f);
                }

                // Every refresh clears the highlight, so the owner must reselect afterwards.
                if (m_SelectImage != null)
                {
                    m_SelectImage.SetRewardType(rtype, false);
                    SelectItem(false);
                }

                // The effect is created on the first refresh that asks for it and afterwards only
                // switched on or off. Sibling index 1 places it right after the first child in
                // draw order.
                if (m_CompoundEffect != null)
                {
                    m_CompoundEffect.SetActive(m_Data.ShowCompoundEffect);
                }
                else
                {
                    if (m_Data.ShowCompoundEffect)
                    {
                        m_CompoundEffect = ParticleFactory.CreatParticle((int)ParticleType.UIItemCompoundEffect, this.transform);
                        m_CompoundEffect.transform.SetSiblingIndex(1);
                    }
                }
            }
            else
            {
                // Blank slot: everything is hidden and the piece sprites return to InProgress. The
                // effect object is deactivated, not destroyed.
                m_Image.enabled = false;
                m_PieceMask.enabled = false;
                m_PieceMaskImage.enabled = false;

                GameUIManager.Instance.ChangeAllRewardUIType(m_PieceChangeSprite, UIRewardType.InProgress);

                if (m_CompoundEffect != null)
                {
                    m_CompoundEffect.SetActive(false);
                }

                m_Count.text = string.Empty;
                m_TipText.gameObject.SetActive(false);
                m_TodayTip.enabled = false;
                HideStar();
            }
        }

        public void HideStar()
        {
            for (int j = 0; j < m_Star.Count; j++)
            {
                m_Star[j].enabled = false;
            }
        }

        public void  SelectItem(bool isSelect)
        {
            if (m_SelectImage != null)
            {
                m_SelectImage.m_Sprite.enabled = isSelect;
            }
        }

        /// <summary>
        /// Turning preview on reuses the tip with a fixed sprite, text and outline colour; turning
        /// it off only hides the tip.
        /// </summary>
        public void SetPreView(bool isSelect)
        {
            m_TipText.gameObject.SetActive(isSelect);
            if (isSelect)
            {
                m_TipText.m_Sprite.sprite = SpriteUtility.GetSprite("icon_tiptextHadPreview");
                m_Tiptext.m_Text.text = GameUtility.GetString(StringType.PackageItem_Tip_HadPreView);
                m_Tiptext.SetOutLineColor(new Color(0.52f, 0.28f, 0.75f));
            }
        }
        #region on every event

        /// <summary>
        /// Both handlers forward to the data object, which does nothing when it holds no matching
        /// callback.
        /// </summary>
        public void OnClick()
        {
            m_Data.OnClick();
        }

        public void OnAdditionBtnClick()
        {
            m_Data.OnAdditionBtnClick();
        }

        #endregion
    }
}
