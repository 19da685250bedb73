/*
 * Plot step that passes m_isLock, with false as the second argument, to GameUIManager.LockScreen
 * and then ends at once.
 */
using PelviRio;
using Garvibex.UI;

using UnityEngine;

namespace Garvibex.PlotScene
{
    [AddComponentMenu("Utility/PlotUnit/LockScene PlotUnit")]
    public class LockScenePlotUnit : PlotUnitBase
    {
        public bool m_isLock = false;

        public LockScenePlotUnit()
        {

        }

        void Awake()
        {
            Type = PlotMode.LockScene;
        }

        public override void RunPlot(int index)
        {

            Singleton<GameUIManager>.Instance.LockScreen(m_isLock,false);

            PlotEnd();
        }
    }
}
