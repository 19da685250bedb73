/*
 * Plot step that opens the reward panel for m_ItemCount of item m_Itemid, but only when that id
 * has ItemData. It ends at once either way, without waiting for the panel to close.
 */
using PelviRio;
using Garvibex.UI;

using UnityEngine;

namespace Garvibex.PlotScene
{
    [AddComponentMenu("Utility/PlotUnit/GetReward PlotUnit")]
    public class GetRewardPlotUnit : PlotUnitBase
    {
        public int m_Itemid = 0;
        public int m_ItemCount = 1;

        public GetRewardPlotUnit()
        { 

        }

        void Awake()
        {
            Type = PlotMode.GetReward;
        }

        public override void RunPlot(int index)
        {
            ItemData data = ItemDataManager.Instance.GetData(m_Itemid);
            if (data != null)
            {
                Singleton<GameUIManager>.Instance.OpenGetRewardPanel(new UserItemData(m_Itemid, m_ItemCount),false);
            }
            PlotEnd();
        }
    }
}
