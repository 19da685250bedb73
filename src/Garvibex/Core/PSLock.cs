using System.Collections.Generic;
using PelviRio;

namespace Garvibex.Core
{
    /// <summary>
    /// The pan is locked while the battle acts. When the battle's turn ends
    /// (PuzzlePanScene.HandleBattleTurnEnd sets RoundEnd and readies the check nodes) it runs the
    /// round-end checks one by one (crystal, skill, bomb, bat, injection, pill, mole, belt, energy,
    /// moving pan, roll), going through PSEliminate/PSFalling when one of them asks for it, and
    /// then gives the pan back to the player (HandleRoundEnd, PerformBeforeIdle).
    /// It also plays the last bonus once the battle is won.
    /// </summary>
    public class PSLock : FSMState
    {
        /// <summary>
        /// Run in this order, one per Reason. The order decides which round-end effect plays first.
        /// </summary>
        private static readonly CheckTag[] s_roundEndChecks = new CheckTag[]
        {
            CheckTag.CrystalCheck,
            CheckTag.SkillCheck,
            CheckTag.BombCheck,
            CheckTag.BatCheck,
            CheckTag.InjectCheck,
            CheckTag.PillCheck,
            CheckTag.MoleCheck,
            CheckTag.AutoRecoverCheck,
            CheckTag.MoleAppearCheck,
            CheckTag.BeltCheck,
            CheckTag.EnergyCheck,
            CheckTag.MovePanCheck,
            CheckTag.RollCheck
        };

        private CoreBlockPan m_pan;

        public PSLock(CoreBlockPan pan)
        {
            m_pan = pan;
        }

        public override int GetUniqueId()
        {
            return (int)PSState.Lock;
        }

        public override string ToString()
        {
            return "Puzzle Lock State";
        }

        public override void DoBeforeEntering(IFSMHost host)
        {
            PuzzlePanScene scene = host as PuzzlePanScene;
            scene.UnHint();
        }

        public override void Reason(IFSMHost host)
        {
            PuzzlePanScene scene = host as PuzzlePanScene;
            PanStage stage = scene.CurrentStage;
            // The pan stays locked in these stages and nothing is checked.
            if (stage == PanStage.Pending || stage == PanStage.Ending || stage == PanStage.End)
            {
                return;
            }
            // A cascade with no eliminate skips the round-end checks and goes straight back to the
            // player.
            if (scene.Fsm.BackToIdle)
            {
                scene.Fsm.BackToIdle = false;
                scene.PerformBeforeIdle();
                return;
            }
            Dictionary<CheckTag, CheckNode> nodes = scene.CheckNodes;
            // A pending eliminate or fall always runs before the last bonus and before the
            // round-end checks.
            if (nodes[CheckTag.EliminateCheck].Status == CheckNodeStatus.Ready)
            {
                scene.Fsm.PerformTransition(new PSToEliminateTransition(), scene);
                return;
            }
            if (nodes[CheckTag.FallCheck].Status == CheckNodeStatus.Ready)
            {
                scene.Fsm.PerformTransition(new PSToFallingTransition(), scene);
                return;
            }
            // Once the last bonus has started (its node is not End) every Reason goes there until
            // it ends.
            if (stage == PanStage.LastBonus_1 || stage == PanStage.LastBonus_2 || nodes[CheckTag.LastBonus].Status != CheckNodeStatus.End)
            {
                ReasonLastBonus(scene, nodes);
                return;
            }
            if (!scene.RoundEnd)
            {
                // Waiting for the battle's turn end.
                return;
            }
            // Stops at the first check that performs. The next Reason starts the list again from
            // the top once the pan is back here.
            for (int i = 0; i < s_roundEndChecks.Length; i++)
            {
                if (scene.CheckTagPerform(s_roundEndChecks[i]))
                {
                    return;
                }
            }
            // A check may have readied an eliminate or fall without performing. The next Reason
            // takes it through the branches above.
            if (nodes[CheckTag.EliminateCheck].Status == CheckNodeStatus.Ready || nodes[CheckTag.FallCheck].Status == CheckNodeStatus.Ready)
            {
                return;
            }
            if (nodes[CheckTag.RelocateCheck].Status == CheckNodeStatus.Ready)
            {
                scene.Fsm.PerformTransition(new PSToRelocateTransition(), scene);
                return;
            }
            // Round end is handled before PerformBeforeIdle hands the pan back.
            scene.HandleRoundEnd();
            scene.PerformBeforeIdle();
        }

        /// <summary>
        /// The last bonus: the show (LastBonus), the remaining moves or time turned into skill blocks
        /// (LastBonus_1), then every skill block on the pan explodes until none is left.
        /// </summary>
        private void ReasonLastBonus(PuzzlePanScene scene, Dictionary<CheckTag, CheckNode> nodes)
        {
            CheckNode lastBonus = nodes[CheckTag.LastBonus];
            CheckNode lastBonus1 = nodes[CheckTag.LastBonus_1];
            // The first call only starts the show and moves on from the Running stage.
            if (scene.CurrentStage == PanStage.Running)
            {
                scene.CheckTagPerform(CheckTag.LastBonus);
                return;
            }
            // Waits while either bonus step is still playing.
            if (lastBonus.Status == CheckNodeStatus.InProgress || lastBonus1.Status == CheckNodeStatus.InProgress)
            {
                return;
            }
            if (scene.CurrentStage == PanStage.LastBonus_1)
            {
                // Readied here, so LastBonus_1 runs once per entry into that stage.
                lastBonus1.SetReady(false);
                scene.CheckTagPerform(CheckTag.LastBonus_1);
                return;
            }
            bool triggered = false;
            List<Coordinate> coords = m_pan.GetAllBlockCoordinates();
            for (int i = 0; i < coords.Count; i++)
            {
                CoreBlock block = m_pan[coords[i]];
                // Coordinates may hold no block.
                if (block != null && CoreDefine.IsSkill(block.ID))
                {
                    // Every skill block explodes in one wave. After the fall the pan comes back
                    // here and repeats until no skill block is left, and only then does the pan
                    // end.
                    m_pan.AddMatchedUnit(new CoreMatchListUnit(block, TriggerType.Explode));
                    triggered = true;
                }
            }
            if (triggered)
            {
                scene.Fsm.PerformTransition(new PSToEliminateTransition(), scene);
            }
            else
            {
                scene.EnterEnd();
            }
        }
    }
}
