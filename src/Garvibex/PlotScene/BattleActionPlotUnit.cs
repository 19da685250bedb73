/*
 * Plot step that asks the battle scene to perform the action chosen by ActionType, and it only
 * acts when the manager has a Battlemain. EnemySkillAction and ExitDemoLevel call the matching
 * Battlemain method and then end the step. LoadMask ends the step straight away, and the two
 * come-battle types do nothing here.
 */
using PelviRio;

using UnityEngine;

namespace Garvibex.PlotScene
{
    [AddComponentMenu("Utility/PlotUnit/Battle Action PlotUnit")]
    public class BattleActionPlotUnit : PlotUnitBase
    {
        public BattleActionType ActionType;
        public bool LoadMaskBool;
        public BattleActionPlotUnit()
        {

        }

        void Awake()
        {
            Type = PlotMode.BattleAction;
        }

        public override void RunPlot(int index)
        {
            if (m_Manager.Battlemain != null)
            {
                switch (ActionType)
                {
                    case BattleActionType.MatesComeBattle:
                        break;
                    case BattleActionType.EnemyComeBattle:
                        break;
                    case BattleActionType.LoadMask:
                        ActionEnd();
                        break;
                    case BattleActionType.EnemySkillAction:
                        m_Manager.Battlemain.EnemySkillAction();
                        ActionEnd();
                        break;
                    case BattleActionType.ExitDemoLevel:
                        m_Manager.Battlemain.ExitDemoLevel();
                        ActionEnd();
                        break;
                }
            }
        }

        /// <summary>
        /// Public, so the step can also be ended from outside RunPlot; it only calls PlotEnd.
        /// </summary>
        public void ActionEnd()
        {
            PlotEnd();
        }
    }
}
