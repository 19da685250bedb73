
/*
 * Awake tags this plot step as PlotMode.Audio, and RunPlot ends it at once through PlotEnd without
 * playing anything here.
 */
using UnityEngine;

namespace Garvibex.PlotScene
{
    [AddComponentMenu("Utility/PlotUnit/Audio PlotUnit")]
    public class AudioPlotUnit : PlotUnitBase
    {
        public AudioPlotUnit()
        {

        }

        void Awake()
        {
            Type = PlotMode.Audio;
        }


        public override void RunPlot(int index)
        {
            PlotEnd();
        }
    }
}
