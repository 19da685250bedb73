/*
 * Shows a scrollable preview of what each store type can draw, with one row per dictionary entry,
 * and keeps the row objects pooled between openings. InitPanel records the store type and marks
 * the list dirty when the type changes. When the open animation ends, the ShowPreview coroutine
 * starts; it lays the rows out from top to bottom, one per frame, and clears isDirty when it
 * finishes. Exiting pushes the rows sideways before the close animation. When that animation ends,
 * the panel either hides and re-centres the finished rows, or, if the build never finished,
 * destroys them all so the next opening rebuilds from nothing.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Collections.Generic;
using PelviRio;

namespace Garvibex.UI
{
    public class CallPreViewPanel : UIPanelBase
    {
        public Text m_Title;

        public RectTransform m_GirdContent;
        public string m_PreViewItemName;
        public GameObject m_loadingImage;

        private List<CallPreViewItem> m_PreViewItem = new List<CallPreViewItem>();

        private List<RectTransform> m_PreViewRect = new List<RectTransform>();

        /// <summary>
        /// True from a type change until ShowPreview finishes. It decides whether the open
        /// animation starts a build and whether closing keeps or destroys the rows.
        /// </summary>
        private bool isDirty;

        private CallStoreType m_CurrentType;

        public void InitPanel(CallStoreType type)
        {
            // Opening again with the same type keeps the built rows and skips the rebuild.
            if (m_CurrentType != type)
            {
                if (m_CurrentType != CallStoreType.None)
                {
                    ClearData();
                }
                m_CurrentType = type;
                isDirty = true;
                m_loadingImage.SetActive(true);
            }
            ShowPanel(UIPanelType.None, true, true);
        }

        private void ClearData()
        {
            m_GirdContent.anchoredPosition = Vector2.zero;
            m_PreViewRect.Clear();
        }

        public override void OnExitButtonClick()
        {
            Singleton<AudioManager>.Instance.PlayButtonClick();
            Vector2 pos = Vector2.zero;
            // Moves every row 2000 units along x, keeping its y, before the close animation runs;
            // DoSomethingAfterCloseAnim sets x back to 0.
            for (int i = 0; i < m_PreViewRect.Count; i++)
            {
                pos = m_PreViewRect[i].anchoredPosition;
                pos.x = 2000;
                m_PreViewRect[i].anchoredPosition = pos;
            }
            ClosePanel();
        }

        private IEnumerator ShowPreview()
        {
            yield return 1;
            Dictionary<int, List<int>> previewdata = new Dictionary<int, List<int>>();
            if (m_CurrentType == CallStoreType.CallStore)
            {
                m_Title.text = GameUtility.GetString(StringType.CallPreView_PanelTitle_CallStore);
                previewdata = LotteryDrawDataManager.Instance.GetCanDrowItemList();
            }
            else if (m_CurrentType == CallStoreType.Divnation)
            {
                m_Title.text = GameUtility.GetString(StringType.CallPreView_PanelTitle_Divination);
                previewdata = DivinationDataManager.Instance.GetCanDrowItemList();
            }
            // Running total of row heights; each row is placed at minus this total. With row
            // heights 120 and 80, the rows sit at y 0 and -120, and the content ends up 200 tall.
            float contentheight = 0;
            int index = 0;
            CallPreViewItem script;
            foreach (KeyValuePair<int, List<int>> item in previewdata)
            {

                // Rows already in the pool are reused by position; only the shortfall is
                // instantiated under the grid content and added to the pool.
                if (index < m_PreViewItem.Count)
                {
                    script = m_PreViewItem[index];
                    script.gameObject.SetActive(true);
                    RectTransform rect = script.transform.GetComponent<RectTransform>();
                    rect.anchoredPosition = new Vector2(0, -contentheight);
                    m_PreViewRect.Add(rect);
                    // InitItem fills the row and returns its height, which pushes the next row
                    // down.
                    contentheight += script.InitItem(item.Value, item.Key, m_CurrentType);
                }
                else
                {
                    GameObject obj = Singleton<AssetManager>.Instance.LoadInstance(m_PreViewItemName, m_GirdContent);
                    RectTransform rect = obj.GetComponent<RectTransform>();
                    rect.anchoredPosition = new Vector2(0, -contentheight);
                    m_PreViewRect.Add(rect);
                    script = obj.GetComponent<CallPreViewItem>();
                    contentheight += script.InitItem(item.Value, item.Key, m_CurrentType);
                    m_PreViewItem.Add(script);
                }
                yield return 1; // 单帧初始化，这样如果中途停止打开面板，协程就会被打断，下次打开会Clearn然后重新初始化
                index++;
            }

            //关闭多出来的item
            for (int n = index; n < m_PreViewItem.Count; n++)
            {
                m_PreViewItem[n].gameObject.SetActive(false);
            }

            m_GirdContent.sizeDelta = new Vector2(0, contentheight);
            m_loadingImage.SetActive(false);
            isDirty = false;
        }

        protected override void DoSomethingAfterOpenAnim()
        {
            base.DoSomethingAfterOpenAnim();
            for (int i = 0; i < m_PreViewRect.Count; i++)
            {
                m_PreViewItem[i].gameObject.SetActive(true);
            }
            if (isDirty)
            {
                StartCoroutine(ShowPreview());
            }
        }

        protected override void DoSomethingAfterCloseAnim()
        {
            base.DoSomethingAfterCloseAnim();
            // The build finished, so the rows are kept for the next opening: they are hidden and
            // moved back to x 0 after the exit push.
            if (!isDirty)
            {
                Vector2 pos = Vector2.zero;
                for (int i = 0; i < m_PreViewRect.Count; i++)
                {
                    m_PreViewItem[i].gameObject.SetActive(false);
                    pos = m_PreViewRect[i].anchoredPosition;
                    pos.x = 0;
                    m_PreViewRect[i].anchoredPosition = pos;
                }
            }
            else
            {
                // The build was cut short, so every pooled row is destroyed and both lists are
                // reset. isDirty stays true, so the next opening builds again.
                for (int j = 0; j < m_PreViewItem.Count; j++)
                {
                    Destroy(m_PreViewItem[j].gameObject);
                }
                m_PreViewItem.Clear();
                ClearData();
            }
        }
    }

}
