/*
 * Awake tags this as a screen-click plot step, and RunPlot does nothing, so the class never calls
 * PlotEnd itself.
 */
using UnityEngine;

namespace Garvibex.PlotScene
{
    public class ClickScreenPlotUnit : PlotUnitBase
    {
        public ClickScreenPlotUnit()
        {

        }

        void Awake()
        {
            Type = PlotMode.ScreenClick;

        }

        public override void RunPlot(int index)
        {
        }
    }
}
