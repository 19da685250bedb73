/*
 * Lays out one preview section: a grid of item icons, m_ItemInOneRow per row, on a background
 * sized to the row count, plus a title naming the draw type and level. PackageItem instances are
 * pooled in m_ItemObj, reused in order and hidden when surplus. InitItem returns the section
 * height so the caller can stack sections.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using PelviRio;

/// <summary>
/// 单个栏目显示，用作抽取界面预览
/// </summary>
namespace Garvibex.UI
{
    public class CallPreViewItem : MonoBehaviour
    {
        public RectTransform m_GirdBg;
        public Text m_Title;
        public RectTransform m_TitleTip;
        public Vector2 m_ItemPadding = new Vector2(5, 0);
        public Vector2 m_ItemOffset = new Vector2(5, 5);
        public string m_ItemName = "PackageItem";

        public float m_ItemWidth = 100;
        public float m_ItemLenght = 125;
        public int m_ItemInOneRow = 4;


        List<PackageItem> m_ItemObj = new List<PackageItem>();
        /// <summary>
        /// This is the row count from the last layout. It starts at 0, and existing items are only
        /// repositioned when it changes.
        /// </summary>
        private int m_CurrentMaxTr;

        public float InitItem(List<int> items, int level, CallStoreType type)
        {

            float sizeY = 0;
            bool resetPos = false;

            // Ceiling division: 10 items at 4 per row gives 2, plus 1 for the remainder, so 3
            // rows.
            int TrCount = items.Count / m_ItemInOneRow;
            if (items.Count % m_ItemInOneRow != 0) TrCount++;

            if (m_CurrentMaxTr != TrCount)
            {
                m_CurrentMaxTr = TrCount;
                resetPos = true;
                // With the default field values, 3 rows give a height of 0 + 375 + 10 = 385, and
                // the returned size adds 60 for a total of 445.
                float height = 2 * m_ItemPadding.y + TrCount * m_ItemLenght
                    + (TrCount - 1) * m_ItemOffset.y;
                m_GirdBg.sizeDelta = new Vector2(0, height);
            }

            sizeY = m_GirdBg.sizeDelta.y + 60;

            // Centres the grid in a 547-wide area. The defaults give 4 × 105 − 5 = 415, leaving
            // 132, which is halved to 66. A grid wider than 547 gets no offset.
            float posXOffset = 547 - (m_ItemInOneRow * (m_ItemWidth + m_ItemOffset.x) - m_ItemOffset.x);
            posXOffset = posXOffset < 0 ? 0 : posXOffset;
            posXOffset = posXOffset * 0.5f;
            int itemCount = 0;
            for (int i = 0; i < items.Count; i++)
            {
                if (i < m_ItemObj.Count)
                {
                    PackageItem item = m_ItemObj[i];
                    item.gameObject.SetActive(true);
                    if (resetPos)
                    {
                        //计算排序位置
                        int r = i / m_ItemInOneRow;
                        int c = i % m_ItemInOneRow;
                        float posX = 0;
                        float posY = 0;

                        // Item centres with defaults: column 1 lands at 105 + 5 + 50 + 66 = 226,
                        // and row 1 at −130 − 5 − 62.5 = −197.5.
                        posX = c * (m_ItemWidth + m_ItemOffset.x) + m_ItemPadding.x + m_ItemWidth / 2;
                        posX += posXOffset;
                        posY = r * -(m_ItemLenght + m_ItemOffset.y) - m_ItemOffset.y - m_ItemLenght / 2;

                        item.transform.localPosition = new Vector3(posX, posY, 0);
                    }
                    item.InitItem(new PackageItemData(new UserItemData(items[i], 0), Singleton<GameUIManager>.Instance.OpenItemInfo));
                }
                else
                {
                    //计算排序位置
                    int r = i / m_ItemInOneRow;
                    int c = i % m_ItemInOneRow;
                    float posX = 0;
                    float posY = 0;

                    posX = c * (m_ItemWidth + m_ItemOffset.x) + m_ItemPadding.x + m_ItemWidth / 2;
                    posX += posXOffset;
                    posY = r * -(m_ItemLenght + m_ItemOffset.y) - m_ItemOffset.y - m_ItemLenght / 2;
                    Vector3 pos = new Vector3(posX, posY, 0);

                    // New items are always placed and sized, since they have no earlier position
                    // to keep.
                    GameObject obj = Singleton<AssetManager>.Instance.LoadInstance(
                          m_ItemName, m_GirdBg, pos, Vector3.zero, Vector3.one);

                    RectTransform rectTrans = obj.GetComponent<RectTransform>();
                    rectTrans.sizeDelta = new Vector2(m_ItemWidth, m_ItemLenght);

                    PackageItem item = obj.GetComponent<PackageItem>();
                    item.InitItem(new PackageItemData(new UserItemData(items[i], 0), Singleton<GameUIManager>.Instance.OpenItemInfo));
                    m_ItemObj.Add(item);
                }
                ++itemCount;
            }

            // Pooled items beyond the current list are hidden, not destroyed.
            for (int i = itemCount; i < m_ItemObj.Count; i++)
            {
                m_ItemObj[i].gameObject.SetActive(false);
            }

            string typeStr = string.Empty;

            // Types other than the two listed leave the type text empty. Level 0 selects the
            // default title, and any other level selects the completion title with the level.
            if (type == CallStoreType.CallStore)
            {
                typeStr = GameUtility.GetString(StringType.CallPreView_ItemType_CallStore);
            }
            else if (type == CallStoreType.Divnation)
            {
                typeStr = GameUtility.GetString(StringType.CallPreView_ItemType_Divination);
            }

            if (level == 0)
            {
                m_Title.text = string.Format(GameUtility.GetString(StringType.CallPreView_Title_Default), typeStr);
            }
            else
            {
                m_Title.text = string.Format(GameUtility.GetString(StringType.CallPreView_Title_Complete), level, typeStr);
            }

            // The tip bar fills whatever is left of the 545-wide line after the title's preferred
            // width.
            float leftPos = 545 - m_Title.preferredWidth;
            m_TitleTip.sizeDelta = new Vector2(leftPos, 6);

            return sizeY;
        }
    }
}
