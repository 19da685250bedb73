/*
 * Plays m_MovieName full screen through Handheld with a black background and hidden controls, then
 * ends the step by calling PlotEnd.
 */
using UnityEngine;

namespace Garvibex.PlotScene
{
    [AddComponentMenu("Utility/PlotUnit/Movie PlotUnit")]
    public class MoviePlotUnit : PlotUnitBase 
    {
	    public string m_MovieName;

        void Awake()
        {
            Type = PlotMode.Moive;
        }

        public override void RunPlot(int index)
        {
            Handheld.PlayFullScreenMovie(m_MovieName, Color.black, FullScreenMovieControlMode.Hidden);
            PlotEnd();
        }
    }
}
