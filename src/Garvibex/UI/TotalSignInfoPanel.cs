/*
 * A popup listing the month's cumulative sign-in tiers. InitPanel maps each tier from
 * GetAllDataInMonth onto a fixed row object, hides rows beyond the tier count, then shows itself.
 * Each TotalSignObject writes its tier's required sign count and fills its item slots the same
 * way; clicking an item opens item info.
 */
using PelviRio;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Garvibex.UI
{
    public class TotalSignInfoPanel : UIPanelBase
    {
        public List<TotalSignObject> m_Objs;

        public void InitPanel()
        {
            List<TotalSignData> signDatas = TotalSignDataManager.Instance.GetAllDataInMonth();
            // Tiers beyond the number of rows are not shown.
            for (int i = 0; i < m_Objs.Count; ++i)
            {
                if (i < signDatas.Count)
                {
                    m_Objs[i].gameObject.SetActive(true);
                    m_Objs[i].Refresh(signDatas[i]);
                }
                else
                {
                    m_Objs[i].gameObject.SetActive(false);
                }
            }

            // The popup is shown only after all rows are filled.
            ShowPanel(UIPanelType.TotalSignInfoPanel, true, true);
        }
    }

    public class TotalSignObject : MonoBehaviour
    {
        public Text m_NeedDay;
        public List<PackageItem> m_Items;

        public void Refresh(TotalSignData data)
        {
            m_NeedDay.text = data.NeedCount.ToString();
            // Rewards beyond the slot count are dropped, and unused slots are hidden.
            for (int i = 0; i < m_Items.Count; ++i)
            {
                if (i < data.Reward.Count)
                {
                    m_Items[i].gameObject.SetActive(true);
                    m_Items[i].InitItem(new PackageItemData(data.Reward[i], Singleton<GameUIManager>.Instance.OpenItemInfo));
                }
                else
                {
                    m_Items[i].gameObject.SetActive(false);
                }
            }
        }
    }
}
