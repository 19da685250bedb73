/*
 * Idle state of the pan's turn machine. Entering calls PerformIdle on the scene and leaving
 * removes the hint. Each Reason call checks the scene's check nodes in a fixed priority: a ready
 * last bonus goes to PSLock, anything but the Running stage waits, a ready relocation goes to
 * PSRelocate, and a ready eliminate goes to PSEliminate.
 */
using PelviRio;

namespace Garvibex.Core
{
    /// <summary>
    /// The pan waits for the player. Input (PuzzlePanScene.Pick/TrySwitch) leaves it for PSSwitching;
    /// props leave it for PSEliminate or PSRelocate; the last bonus locks the pan.
    /// </summary>
    public class PSIdle : FSMState
    {
        private CoreBlockPan m_pan;

        public PSIdle(CoreBlockPan pan)
        {
            m_pan = pan;
        }

        public override int GetUniqueId()
        {
            return (int)PSState.Idle;
        }

        public override string ToString()
        {
            return "Puzzle Idle State";
        }

        public override void DoBeforeEntering(IFSMHost host)
        {
            PuzzlePanScene scene = host as PuzzlePanScene;
            scene.PerformIdle();
        }

        public override void DoBeforeLeaving(IFSMHost host)
        {
            PuzzlePanScene scene = host as PuzzlePanScene;
            scene.UnHint();
        }

        public override void Reason(IFSMHost host)
        {
            PuzzlePanScene scene = host as PuzzlePanScene;
            // Tested before the stage, so a ready last bonus locks the pan in any stage.
            if (scene.CheckNodes[CheckTag.LastBonus].Status == CheckNodeStatus.Ready)
            {
                scene.Fsm.PerformTransition(new PSToLockTransition(), scene);
                return;
            }
            // Outside Running, ready relocate or eliminate nodes are not acted on in this call.
            if (scene.CurrentStage != PanStage.Running)
            {
                return;
            }
            if (scene.CheckNodes[CheckTag.RelocateCheck].Status == CheckNodeStatus.Ready)
            {
                // The refresh prop asks for a relocation.
                scene.Fsm.PerformTransition(new PSToRelocateTransition(), scene);
            }
            else if (scene.CheckNodes[CheckTag.EliminateCheck].Status == CheckNodeStatus.Ready)
            {
                // Reached only when no relocation is ready, so a relocation is served first when
                // both are ready.
                scene.Fsm.PerformTransition(new PSToEliminateTransition(), scene);
            }
        }
    }
}
