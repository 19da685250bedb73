/*
 * Singleton table of plot lines with one query that gathers every line sharing a plot index.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Garvibex
{
    public class TutorialPlotDataManager : GameDataBase<TutorialPlotData>
    {
        private TutorialPlotDataManager() { }
        private static TutorialPlotDataManager m_Instance = new TutorialPlotDataManager();

        public List<TutorialPlotData> GetPlotDataByIndex(string index)
        {
            List<TutorialPlotData> back_data = new List<TutorialPlotData>();
            foreach (var pair in m_DataList)
            {
                TutorialPlotData plotData = (TutorialPlotData)pair.Value;
                // Uses ordinal string equality. Matches come back in m_DataList order, and the
                // list is empty, not null, when none match.
                if (plotData.PlotIndex == index)
                {
                    back_data.Add(plotData);
                }
            }
            return back_data;
        }

        public static TutorialPlotDataManager Instance
        {
            get
            {
                return m_Instance;
            }
        }
    }
}
