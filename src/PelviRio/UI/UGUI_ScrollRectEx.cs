/*
 * Extends ScrollRect so a drag ends with the content snapped to a whole item. When a drag ends, it
 * finds the item cell nearest the content position and moves the content there with a DOTween
 * anchor tween. Cell positions come from the item size and offset of the UGUI_Gird on the same
 * object, and are cached in a list that is rebuilt whenever the grid's item count changes.
 * SetDragIndex performs the move and reports the index through an optional callback.
 */
using UnityEngine.UI;
using UnityEngine;
using DG.Tweening;
using System.Collections.Generic;

namespace PelviRio.UI
{
    [RequireComponent(typeof(UGUI_Gird))]
    public class UGUI_ScrollRectEx : ScrollRect
    {
        UGUI_Gird m_Grid;
        UGUI_Gird grid
        {
            get
            {
                if (m_Grid == null)
                {
                    m_Grid = GetComponent<UGUI_Gird>();
                }
                return m_Grid;
            }
        }
        List<Vector2> m_ItemOffsetList = new List<Vector2>();
        List<Vector2> itemOffsetList
        {
            get
            {
                int count = m_Grid.Items.Count;
                if (m_ItemOffsetList.Count != count)
                {
                    // Entry i is the content position that brings item i to the origin. x moves
                    // left and y moves up one step per index; for example, width 100 + offset 10
                    // puts item 3 at x -330. m_Grid is read directly; OnEndDrag and SetDragIndex
                    // use grid first, which sets it.
                    float itemWidth = m_Grid.m_ItemWidth + m_Grid.m_ItemOffset.x;
                    float itemHeight = m_Grid.m_ItemLenght + m_Grid.m_ItemOffset.y;

                    m_ItemOffsetList.Clear();
                    for (int i = 0; i < count; i++)
                    {
                        m_ItemOffsetList.Add(new Vector2(-itemWidth * i, itemHeight * i));
                    }
                }

                return m_ItemOffsetList;
            }
        }

        public Callback<int> m_OnIndexChangedCb;
        public void SetOnIndexChangedCallback(Callback<int> cb)
        {
            m_OnIndexChangedCb = cb;
        }

        public override void OnEndDrag(UnityEngine.EventSystems.PointerEventData eventData)
        {
            if (grid == null)
            {
                return;
            }

            int count = m_Grid.Items.Count;
            float itemWidth = m_Grid.m_ItemWidth + m_Grid.m_ItemOffset.x;
            float itemHeight = m_Grid.m_ItemLenght + m_Grid.m_ItemOffset.y;
            Vector2 contentPos = content.anchoredPosition;
            Vector2 itemPos = Vector2.zero;
            int index = 0;
            if (m_Grid.m_Type == ScrollViewType.Horizontal)
            {
                // Truncates the scrolled distance to an item index, then nudges it by half an
                // item. For example, with a step of 110 and content x -280: index 2, cell -220,
                // offsetX -60, and 60 ≥ 55 gives index 3.
                index = (int)(-contentPos.x / itemWidth);

                index = Mathf.Clamp(index, 0, count - 1);

                itemPos = itemOffsetList[index];
                float offsetX = contentPos.x - itemPos.x;
                // The last item is never nudged, so snapping never goes past it.
                if (index != count - 1)
                {
                    if (offsetX < 0)
                    {
                        if (-offsetX >= itemWidth / 2)
                            index = Mathf.Clamp(index + 1, 0, count - 1);
                    }
                    else
                    {
                        if (offsetX >= itemWidth / 2)
                            index = Mathf.Clamp(index - 1, 0, count - 1);
                    }
                }
                SetDragIndex(index, true);
            }
            else if (m_Grid.m_Type == ScrollViewType.Vertical)
            {
                // The absolute value makes a content y above or below the origin give the same
                // index.
                index = (int)Mathf.Abs(contentPos.y / itemHeight);

                index = Mathf.Clamp(index, 0, count - 1);

                itemPos = itemOffsetList[index];
                float offsetY = contentPos.y - itemPos.y;
                if (index != count - 1)
                {
                    // A content y past the cell's y means the list has moved further along, so
                    // going beyond half an item snaps forward; the opposite case snaps back.
                    if (offsetY > 0)
                    {
                        if (offsetY >= itemHeight / 2)
                            index = Mathf.Clamp(index + 1, 0, count - 1);
                    }
                    else
                    {
                        if (-offsetY >= itemHeight / 2)
                            index = Mathf.Clamp(index - 1, 0, count - 1);
                    }
                }
                SetDragIndex(index, true);
            }
        }

        public void SetDragIndex(int index, bool showAnim = false)
        {
            // Indices at or past the item count are ignored, and no callback fires.
            if (index >= grid.Items.Count)
                return;

            Vector2 itemPos = Vector2.zero;
            if (grid.m_Type == ScrollViewType.Horizontal)
            {
                itemPos = itemOffsetList[index];
                // Only the component along the scroll axis is used; the other is zeroed.
                itemPos.y = 0;
            }
            else if (grid.m_Type == ScrollViewType.Vertical)
            {
                itemPos = itemOffsetList[index];
                itemPos.x = 0;
            }

            if (showAnim)
            {
                // Current scroll momentum is stopped before the 0.2 s tween, so it doesn't fight
                // the tween.
                StopMovement();
                content.DOAnchorPos(itemPos, 0.2f);
            }
            else
            {
                SetContentAnchoredPosition(itemPos);
            }

            // The callback fires right away in both cases, before any tween finishes.
            if(m_OnIndexChangedCb != null)
            {
                m_OnIndexChangedCb(index);
            }
        }
    }
}
