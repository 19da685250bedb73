/*
 * Lays out a list of IDragItemData on a ScrollRect, either vertically or horizontally, with one or
 * more items per row. Init runs from Start or from the first data change: it measures the viewport
 * and works out how many items fit in a row and how many item objects fill a window.
 * RefreshContent then sizes the content to match the data count. Validate runs from Update
 * whenever the content position changes, and works in one of two modes. With m_AutoReuse it
 * rebinds a fixed pool of items to the visible range; without it, it creates or destroys items so
 * there is one per data entry and rebinds them when m_DataDirty is set. m_LastX and m_LastY hold
 * the last content position seen, and both Update and Validate read them to tell which way the
 * list moved.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

namespace PelviRio.UI
{
    public class UGUI_Gird : MonoBehaviour {

        public ScrollViewType m_Type = ScrollViewType.Vertical;// 类型
        public string m_ItemPrefabName;                        // 预制物件名字
        public Vector2 m_ItemPadding = new Vector2();          // 边缘的补充空间
        public Vector2 m_ItemOffset = new Vector2();           // 间隔差距
        public float m_ItemLenght;                             // 每个物件高度
        public float m_ItemWidth;                              // 每个物件宽度
        public bool m_IsOnlyOneItemInRow = true;               // 是否是只允许一个物件在一列
        public bool m_AutoInCenter = true;                     // 自动布局的时候是否自动居中
        /// <summary>
        /// When true, m_ItemObjCount items are created once and rebound as the list scrolls. When
        /// false, Validate keeps exactly one item per data entry.
        /// </summary>
        public bool m_AutoReuse;

        /// <summary>
        /// Starts at -1, so a content position of 0 counts as a change and the first Update after
        /// Init runs Validate.
        /// </summary>
        float m_LastY = -1;
        float m_LastX = -1;
        /// <summary>
        /// Half of the space left across the row after its items are placed. When m_AutoInCenter is
        /// set, it is added as a leading offset so the row sits centred.
        /// </summary>
        float m_SpaceInRow;
        /// <summary>
        /// Items per line: columns for a vertical list, stacked cells for a horizontal one. It is
        /// kept at 1 or more, so GetRow and the i / m_ItemInOneRow math never divide by zero.
        /// </summary>
        int m_ItemInOneRow = 1;
        /// <summary>
        /// Size of the reuse pool: the lines that fit the viewport plus two, multiplied by
        /// m_ItemInOneRow.
        /// </summary>
        int m_ItemObjCount;
        /// <summary>
        /// Position where pool items with no data are parked while hidden.
        /// </summary>
        Vector3 m_DefaultVec;

        ScrollRect m_Scroll;
        public ScrollRect Scroll
        {
            get
            {
                // Lazily filled, but Init also sets m_Scroll directly, and Update only acts once
                // that has happened.
                if (m_Scroll == null)
                {
                    m_Scroll = GetComponent<ScrollRect>();
                }
                return m_Scroll;
            }
        }

        List<DragItem> m_Item = new List<DragItem>();
        public List<DragItem> Items
        {
            get
            {
                return m_Item;
            }
        }

        List<IDragItemData> m_Data = new List<IDragItemData>();
        public int DataCount
        {
            get
            {
                return m_Data.Count;
            }
        }

        /// <summary>
        /// Set only when InitItem finds a prefab name. Until then Update does nothing and each
        /// RefreshContent tries Init again.
        /// </summary>
        bool m_InitOk = false;
        RectTransform m_ScrollRect;
        void Start()
        {
            if (!m_InitOk)
            {
                Init();
            }
        }

        /// <summary>
        /// Set by edits that change existing entries. The non-reuse branch of Validate rebinds
        /// every item once it is set and then clears it.
        /// </summary>
        bool m_DataDirty = false;

        void Update()
        {
            if (m_Scroll != null && m_InitOk)
            {
                // Reacts only to movement along the scroll axis. Validate runs before m_LastX or
                // m_LastY is updated, so it can compare the new position with the previous one to
                // find the scroll direction.
                if (m_Type == ScrollViewType.Vertical && m_Scroll.content.anchoredPosition.y != m_LastY ||
                    m_Type == ScrollViewType.Horizontal && m_Scroll.content.anchoredPosition.x != m_LastX)
                {
                    Validate();
                    if (m_OnDragCallBack != null)
                    {
                        float moveVal = 0;
                        if (m_Type == ScrollViewType.Vertical)
                        {
                            moveVal = m_LastY - m_Scroll.content.anchoredPosition.y;
                            m_LastY = m_Scroll.content.anchoredPosition.y;
                        }
                        else
                        {
                            moveVal = m_LastX - m_Scroll.content.anchoredPosition.x;
                            m_LastX = m_Scroll.content.anchoredPosition.x;
                        }
                        // A move of 0.5 units or less still stores the new position but does not
                        // fire the callback. With a callback set, only the scroll-axis coordinate
                        // is stored.
                        if (Mathf.Abs(moveVal) > 0.5f)
                        {
                            OnDargCallBack();
                        }
                    }
                    else
                    {
                        // With no callback, both coordinates are stored.
                        m_LastY = m_Scroll.content.anchoredPosition.y;
                        m_LastX = m_Scroll.content.anchoredPosition.x;                        
                    }
                }
            }
        }

        Callback m_OnDragCallBack;
        public void SetOnDargCallBack(Callback callback)
        {
            m_OnDragCallBack = callback;
        }

        void OnDargCallBack()
        {
            // Only reached from Update after it has checked that the callback is set.
            m_OnDragCallBack();
        }

        public bool IsLeft
        {
            get
            {
                bool blIsLeft = false;
                if (m_Scroll != null)
                {
                    // True while the content sits no more than 5 units left of its origin, meaning
                    // the start of a horizontal list.
                    blIsLeft = m_Scroll.content.anchoredPosition.x >= -5? true : false;
                }
                return blIsLeft;
            }
        }

        /// <summary>
        /// Set by RefreshContent for horizontal lists to viewport width minus content width plus
        /// 10. For example, a 400 viewport and 1000 content give -590, so IsRight is true at x ≤
        /// -590.
        /// </summary>
        float m_RightCrit;
        public bool IsRight
        {
            get
            {
                bool blIsRight = false;
                if (m_Scroll != null)
                {
                    blIsRight = m_Scroll.content.anchoredPosition.x <= m_RightCrit ? true : false;
                }
                return blIsRight;
            }
        }

        public Vector3 ContentLocalPosition
        {
            get
            {
                return m_Scroll.content.localPosition;
            }
        }

        void Init()
        {
            // The ScrollRect and RectTransform must both be on this object. If either is missing,
            // a warning is logged and m_InitOk stays false.
            if (m_Scroll == null)
            {
                m_Scroll = GetComponent<ScrollRect>();
            }

            if (m_ScrollRect == null)
            {
                m_ScrollRect = GetComponent<RectTransform>();
            }

            if (m_Scroll != null && m_ScrollRect != null)
            {
                InitItem();
            }
            else
            {
                Debug.LogWarning("The ScrollRect Con't Find!");
            }
        }

        public void AddData(IDragItemData data)
        {
            // The content is resized now; the new entry is bound to an item on the next Validate.
            m_Data.Add(data);
            RefreshContent();
        }

        public void AddData(IDragItemData data, int index)
        {
            // An index at or past the end appends, as AddData does. A smaller index replaces that
            // entry without resizing and marks the data dirty so the next Validate rebinds it.
            if (index >= m_Data.Count)
            {
                m_Data.Add(data);
                RefreshContent();
            }
            else
            {
                m_Data[index] = data;
                m_DataDirty = true;
            }
        }

        public void InsertData(IDragItemData data, int index)
        {
            // Inserts only when the index is inside the list; an index equal to or past Count is
            // ignored, so adding at the end needs AddData.
            if(m_Data.Count > index)
            {
                m_Data.Insert(index, data);
                RefreshContent();
                m_DataDirty = true;
            }
        }

        public void ClearData(bool resetContentPos = true)
        {
            // The item objects are kept with their data cleared; the next Validate destroys or
            // hides the extra ones. resetContentPos moves the content back to the origin.
            m_Data.Clear();
            for(int i = 0; i < m_Item.Count; ++i)
            {
                m_Item[i].ClearData();
            }
            RefreshContent();
            if (resetContentPos)
            {
                m_Scroll.content.anchoredPosition = Vector2.zero;
            }
            m_DataDirty = true;
        }

        public void ClearItem()
        {
            // Without reuse, items are destroyed and removed from the list. With reuse, they are
            // only hidden, so the pool survives. The data list is left as it is in both cases.
            if (!m_AutoReuse)
            {
                for (int i = 0; i < m_Item.Count; ++i)
                {
                    Destroy(m_Item[i].gameObject);
                }
                m_Item.Clear();
            }
            else
            {
                for (int i = 0; i < m_Item.Count; ++i)
                {
                    m_Item[i].gameObject.SetActive(false);
                }
            }
        }

        public void RefreshData()
        {
            for (int i = 0; i < m_Item.Count; ++i)
            {
                m_Item[i].Refresh();
            }
        }

        public void SortData()
        {
            // Uses the default comparer, so the entries must implement IComparable or List.Sort
            // throws. Items are not rebound here.
            m_Data.Sort();
        }

        public void SetStartIndex(int index)
        {
            // Counts rows per viewport, assuming one item per row in a vertical list, and caps the
            // index so the content doesn't go past the last full screen. For example, a 500
            // viewport with 90 + 10 steps gives 5; with 20 entries the index is capped at 16,
            // giving y = 1600.
            int maxIndex = Mathf.CeilToInt(m_ScrollRect.rect.height / (m_ItemLenght + m_ItemOffset.y));
            if(index > DataCount - maxIndex + 1)
                index = DataCount - maxIndex + 1;
            m_Scroll.content.anchoredPosition = new Vector2(m_Scroll.content.anchoredPosition.x, (m_ItemLenght + m_ItemOffset.y) * index);
        }

        public void SetContentLocalPosition(Vector3 pos)
        {
            m_Scroll.content.localPosition = pos;
        }

        public void SetContentAnchoredPos(Vector2 pos)
        {
            m_Scroll.content.anchoredPosition = pos;
        }

        public void RefreshItemScale()
        {
            for (int i = 0; i < m_Item.Count; ++i)
            {
                m_Item[i].gameObject.transform.localScale = Vector3.one;
            }
        }

        #region 私有方法

        int GetRow()
        {
            // Number of lines needed, ceil(count / per row); for example, 7 entries at 3 per row
            // need 3 lines.
            return Mathf.CeilToInt(m_Data.Count / (float)m_ItemInOneRow);
        }

        void RefreshContent()
        {
            if (!m_InitOk)
            {
                Init();
            }

            if (m_InitOk)
            {
                if (m_Type == ScrollViewType.Vertical)
                {
                    // Length along the scroll axis is (item size + offset) per line plus one
                    // padding. For example, 10 rows of 90 + 10 with padding 20 give 1020, so
                    // scrolling turns on in a 500-high viewport; at 500 or less it turns off.
                    m_Scroll.content.sizeDelta = new Vector2(m_Scroll.content.sizeDelta.x, (m_ItemLenght + m_ItemOffset.y) * GetRow() + m_ItemPadding.y);
                    float height = m_ScrollRect.rect.height;
                    if (m_Scroll.content.sizeDelta.y > height)
                    {
                        m_Scroll.enabled = true;               
                    }
                    else
                    {
                        m_Scroll.enabled = false;
                    }
                }
                else if (m_Type == ScrollViewType.Horizontal)
                {
                    m_Scroll.content.sizeDelta = new Vector2((m_ItemWidth + m_ItemOffset.x) * GetRow() + m_ItemPadding.x, m_Scroll.content.sizeDelta.y);
                    float width = m_ScrollRect.rect.width;
                    if (m_Scroll.content.sizeDelta.x > width)
                    {
                        m_Scroll.enabled = true;
                    }
                    else
                    {
                        m_Scroll.enabled = false;
                    }
                    // Uses the content rect just resized above; it is the scroll limit that
                    // IsRight tests against.
                    m_RightCrit = m_ScrollRect.rect.width - m_Scroll.content.rect.width + 10;
                }
            }
        }

        public void Validate()
        {
            if (m_AutoReuse)
            {
                bool blHorizontal = m_Type == ScrollViewType.Horizontal;
                // Distance scrolled along the axis. A horizontal list moves its content toward
                // negative x as it advances, so x is negated.
                float actionLine = blHorizontal ? -m_Scroll.content.anchoredPosition.x : m_Scroll.content.anchoredPosition.y;
                float fDis = Mathf.Max(actionLine, 0);
                int current = Mathf.FloorToInt(fDis / (blHorizontal ? m_ItemWidth + m_ItemOffset.x : m_ItemLenght + m_ItemOffset.y));
                if ((blHorizontal ? -m_LastX : m_LastY) > actionLine)
                {
                    current--;
                }
                current = current < 0 ? 0 : current;
                int currentIndex = current * m_ItemInOneRow;

                // Pool slots past the end of the data are hidden and parked at m_DefaultVec. The
                // loop expects m_Item to hold m_ItemObjCount items, which InitItem creates when
                // reuse is on.
                int max = Mathf.Min(m_Data.Count, currentIndex + m_ItemObjCount);
                int item = 0;
                DragItem dragItem;
                for (int i = currentIndex; i < currentIndex + m_ItemObjCount; ++i)
                {
                    dragItem = m_Item[item];
                    if (i < max)
                    {
                        dragItem.InitItem(m_Data[i]);

                        // In a vertical list rowIndex is the row and rankIndex the column. In a
                        // horizontal list rowIndex is the column along x and rankIndex the cell
                        // down it.
                        int rowIndex = i / m_ItemInOneRow;
                        int rankIndex = i % m_ItemInOneRow;
                        float localX = 0;
                        float localY = 0;
                        if (m_Type == ScrollViewType.Vertical)
                        {
                            localX = rankIndex * (m_ItemWidth + m_ItemOffset.x) + m_ItemPadding.x + m_ItemWidth / 2f;
                            // 第一行前面补充空间和最后一行后面补充空间应该要和中间间隔一样
                            if (m_AutoInCenter)
                            {
                                localX += m_SpaceInRow;
                            }
                            // Positions mark item centres, with y growing negative down the
                            // content.
                            localY = rowIndex * -(m_ItemLenght + m_ItemOffset.y) - m_ItemOffset.y - m_ItemLenght / 2f;
                        }
                        else if (m_Type == ScrollViewType.Horizontal)
                        {
                            localX = rowIndex * (m_ItemWidth + m_ItemOffset.x) + m_ItemOffset.x + m_ItemWidth / 2f;
                            localY = rankIndex * -(m_ItemLenght + m_ItemOffset.y) - m_ItemPadding.y - m_ItemLenght / 2f;
                            if (m_AutoInCenter)
                            {
                                localY -= m_SpaceInRow;
                            }
                        }

                        // 更改物件位置
                        dragItem.transform.localPosition = new Vector3(localX, localY, 0);
                        dragItem.gameObject.SetActive(true);
                    }
                    else
                    {                        
                        dragItem.transform.localPosition = m_DefaultVec;
                        dragItem.gameObject.SetActive(false);
                    }
                    item++;
                }
            }
            else
            {
                if (m_Data.Count > m_Item.Count)
                {
                    // Creates only the missing items, places all of them, and binds just the new
                    // ones. Older items keep their binding unless m_DataDirty is set.
                    int index = m_Item.Count;
                    CreatItem(m_Data.Count - index);
                    RefreshItemPos();
                    for (int i = index; i < m_Data.Count; ++i)
                    {
                        m_Item[i].name = "Item" + i;
                        m_Item[i].InitItem(m_Data[i]);
                    }
                }
                else if (m_Data.Count < m_Item.Count)
                {
                    // The bound i is fixed at the starting count, so the loop removes from the end
                    // exactly count minus data count items; for example, 8 items and 5 entries
                    // means 3 removals.
                    for (int i = m_Item.Count, j = m_Data.Count; j < i; j++)
                    {
                        Destroy(m_Item[m_Item.Count - 1].gameObject);
                        m_Item.RemoveAt(m_Item.Count - 1);
                    }
                    RefreshItemPos();
                }

                if (m_DataDirty)
                {
                    m_DataDirty = false;

                    // Rebinds every item to the entry at the same index.
                    for (int i = 0; i < m_Data.Count; ++i)
                    {
                        m_Item[i].name = "Item" + i;
                        m_Item[i].InitItem(m_Data[i]);
                    }
                }
            }
            if (!m_Scroll.enabled)
            {
                // 不滚动时候 content 坐标应该是最开始的时候,不然会出现间距错误
                m_Scroll.content.anchoredPosition = Vector2.zero;
            }
        }

        void InitItem()
        {
            // With no prefab name set, nothing is measured and m_InitOk stays false.
            if (!string.IsNullOrEmpty(m_ItemPrefabName))
            {
                // 配置窗口大小
                float height = m_ScrollRect.rect.height;
                float width = m_ScrollRect.rect.width;

                m_DefaultVec = new Vector3(0, m_ItemLenght, 0);
                if (m_Type == ScrollViewType.Vertical)
                {
                    // Lines that fit the viewport, plus two spare lines for partly visible ones.
                    m_ItemObjCount = Mathf.CeilToInt(height / (m_ItemLenght + m_ItemOffset.y)) + 2;
                    if (!m_IsOnlyOneItemInRow)
                    {
                        // Both padding components are taken off the width before counting columns.
                        width = width - m_ItemPadding.x - m_ItemPadding.y;
                        // n items need n × (w + off) − off of space, so one offset is added before
                        // dividing. For example, a 500×400 viewport, 120×90 items, offsets
                        // (10,10), padding (20,20): width 360, columns floor(370/130) = 2, pool 2
                        // × 7 = 14.
                        m_ItemInOneRow = Mathf.FloorToInt((width + m_ItemOffset.x) / (m_ItemWidth + m_ItemOffset.x));
                        m_ItemInOneRow = m_ItemInOneRow > 0 ? m_ItemInOneRow : 1;
                        m_ItemObjCount = m_ItemInOneRow * m_ItemObjCount;
                    }
                    // Continuing the example: 360 − (2 × 130 − 10) = 110, halved to 55 on each
                    // side; a negative result becomes 0.
                    m_SpaceInRow = width - (m_ItemInOneRow * (m_ItemWidth + m_ItemOffset.x) - m_ItemOffset.x);
                    m_SpaceInRow = m_SpaceInRow < 0 ? 0 : m_SpaceInRow;
                    m_SpaceInRow = m_SpaceInRow * 0.5f;
                }
                else if (m_Type == ScrollViewType.Horizontal)
                {
                    m_ItemObjCount = Mathf.CeilToInt(width / (m_ItemWidth + m_ItemOffset.x)) + 2;
                    if (!m_IsOnlyOneItemInRow)
                    {
                        height = height - m_ItemPadding.x - m_ItemPadding.y;
                        m_ItemInOneRow = Mathf.FloorToInt((height + m_ItemOffset.y) / (m_ItemLenght + m_ItemOffset.y));
                        m_ItemInOneRow = m_ItemInOneRow > 0 ? m_ItemInOneRow : 1;
                        m_ItemObjCount = m_ItemInOneRow * m_ItemObjCount;
                    }
                    m_SpaceInRow = height - (m_ItemInOneRow * (m_ItemLenght + m_ItemOffset.y) - m_ItemOffset.y);
                    m_SpaceInRow = m_SpaceInRow < 0 ? 0 : m_SpaceInRow;
                    m_SpaceInRow = m_SpaceInRow * 0.5f;
                }

                // Only the reuse pool is created up front; without reuse, Validate creates items
                // as data arrives.
                if (m_AutoReuse)
                {
                    CreatItem(m_ItemObjCount);
                }
                m_InitOk = true;
            }
        }

        void CreatItem(int max)
        {      
            // Each prefab copy goes under the content and is given the configured item size. In
            // reuse mode it starts hidden until Validate binds it. The prefab is expected to carry
            // a DragItem, whose ClearData runs before it is added to m_Item.
            for (int i = 0; i < max; ++i)
            {
                GameObject go = Singleton<Garvibex.AssetManager>.Instance.LoadInstance(m_ItemPrefabName);
                go.transform.SetParent(m_Scroll.content.transform);
                go.transform.localScale = Vector3.one;
                go.transform.localPosition = Vector3.zero;
                RectTransform rt = go.transform.GetComponent<RectTransform>();
                if (rt != null)
                {
                    rt.anchoredPosition = Vector2.zero;
                    rt.sizeDelta = new Vector2(m_ItemWidth, m_ItemLenght);
                }

                if (m_AutoReuse)
                {
                    go.SetActive(false);
                }
                // Names restart at Item0 on every call; the non-reuse branch of Validate renames
                // appended items afterwards.
                go.name = "Item" + i;

                DragItem item = go.GetComponent<DragItem>();
                item.ClearData();
                m_Item.Add(item);
            }
        }
        #endregion

        public void SetAllItemShowCount(bool showCount)
        {
            for (int i = 0; i < Items.Count; i++)
            {
                Items[i].SetShowCount(showCount);
            }
        }

        public void RefreshItemPos()
        {
            // Places item i in the cell for index i, which matches the non-reuse mode, where item
            // i shows entry i.
            for (int i = 0; i < m_Item.Count; ++i)
            {
                int rowIndex = i / m_ItemInOneRow;
                int rankIndex = i % m_ItemInOneRow;
                float localX = 0;
                float localY = 0;
                if (m_Type == ScrollViewType.Vertical)
                {
                    localX = rankIndex * (m_ItemWidth + m_ItemOffset.x) + m_ItemPadding.x + m_ItemWidth / 2f;
                    // 第一行前面补充空间和最后一行后面补充空间应该要和中间间隔一样
                    if (m_AutoInCenter)
                    {
                        localX += m_SpaceInRow;
                    }
                    localY = rowIndex * -(m_ItemLenght + m_ItemOffset.y) - m_ItemPadding.y - m_ItemLenght / 2f;
                }
                else if (m_Type == ScrollViewType.Horizontal)
                {
                    localX = rowIndex * (m_ItemWidth + m_ItemOffset.x) + m_ItemPadding.x + m_ItemWidth / 2f;
                    localY = rankIndex * -(m_ItemLenght + m_ItemOffset.y) - m_ItemPadding.y - m_ItemLenght / 2f;
                    if (m_AutoInCenter)
                    {
                        localY -= m_SpaceInRow;
                    }
                }

                m_Item[i].transform.localPosition = new Vector3(localX, localY, 0);
            }
        }

        public void RefreshItemPosByItem()
        {
            // Works only without reuse. A vertical list is stacked by each item's own
            // RectTransform height instead of m_ItemLenght; a horizontal list keeps fixed cells
            // and leaves its content size alone.
            if (m_AutoReuse)
            {
                // 自动重用暂时不处理
            }
            else
            {
                float lastHeight = 0f;
                List<Vector3> posList = new List<Vector3>();
                for (int i = 0; i < m_Item.Count; ++i)
                {
                    int rowIndex = i / m_ItemInOneRow;
                    int rankIndex = i % m_ItemInOneRow;
                    float localX = 0;
                    float localY = 0;
                    RectTransform rt = m_Item[i].transform.GetComponent<RectTransform>();
                    float height = rt.sizeDelta.y;
                    if (m_Type == ScrollViewType.Vertical)
                    {
                        localX = rankIndex * (m_ItemWidth + m_ItemOffset.x) + m_ItemPadding.x + m_ItemWidth / 2f;
                        // 第一行前面补充空间和最后一行后面补充空间应该要和中间间隔一样
                        if (m_AutoInCenter)
                        {
                            localX += m_SpaceInRow;
                        }
                        // lastHeight is the negative y of the next item's top edge. For example,
                        // with padding 10, offset 5 and heights 40 and 60 at one per row, the
                        // first item sits at -30 and the second at -40 − 5 − 10 − 30 = -85.
                        localY = lastHeight - rowIndex * m_ItemOffset.y - m_ItemPadding.y - height / 2f;
                        if (i == m_Item.Count - 1)
                        {
                            // After the last item, lastHeight becomes its bottom edge, -115 in the
                            // example, which gives a content height of 115.
                            lastHeight = localY - height / 2f;
                        }
                        else
                        {
                            lastHeight = lastHeight - height;
                        }
                    }
                    else if (m_Type == ScrollViewType.Horizontal)
                    {
                        localX = rowIndex * (m_ItemWidth + m_ItemOffset.x) + m_ItemOffset.x + m_ItemWidth / 2f;
                        localY = rankIndex * -(m_ItemLenght + m_ItemOffset.y) - m_ItemPadding.y - m_ItemLenght / 2f;
                        if (m_AutoInCenter)
                        {
                            localY -= m_SpaceInRow;
                        }
                    }
                    posList.Add(new Vector3(localX, localY, 0));
                }

                if (m_Type == ScrollViewType.Vertical)
                {
                    // Scrolling is enabled only when the stacked height exceeds the viewport.
                    m_Scroll.content.sizeDelta = new Vector2(m_Scroll.content.sizeDelta.x, -lastHeight);
                    float height = m_ScrollRect.rect.height;
                    if (m_Scroll.content.sizeDelta.y > height)
                    {
                        m_Scroll.enabled = true;
                    }
                    else
                    {
                        m_Scroll.enabled = false;
                    }
                }

                // Positions are applied after the content has been resized.
                for (int i = 0; i < m_Item.Count; ++i)
                {
                    m_Item[i].transform.localPosition = posList[i];
                }
            }
        }
    }
}
