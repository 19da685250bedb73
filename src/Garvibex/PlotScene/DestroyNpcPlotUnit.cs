
/*
 * Plot step that removes content through the manager. A Player type destroys the NPC with
 * DestroyPlayerId and a Land type destroys the land, and both then end the step, while other
 * NpcType values match neither branch. LandLeftEnd ends the step when called from outside.
 */
using UnityEngine;

namespace Garvibex.PlotScene
{
    [AddComponentMenu("Utility/PlotUnit/DestoryNpc PlotUnit")]
    public class DestroyNpcPlotUnit : PlotUnitBase
    {
        public NpcType DestroyType;
        public int DestroyPlayerId;

        public DestroyNpcPlotUnit()
        {

        }

        void Awake()
        {
            Type = PlotMode.DestroyNpc;
        }

        public override void RunPlot(int index)
        {
            if (DestroyType == NpcType.Player)
            {
                m_Manager.DestroyNpc(DestroyPlayerId);
                PlotEnd();
            }
            else if(DestroyType == NpcType.Land)
            {
                m_Manager.DestroyLand();
                PlotEnd();
            }
        }

        /// <summary>
        /// Destory离开的动画
        /// </summary>
        public void LandLeftEnd()
        {
            PlotEnd();
        }
    }
}
