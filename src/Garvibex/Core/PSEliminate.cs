using PelviRio;

namespace Garvibex.Core
{
    /// <summary>
    /// One eliminate wave: the pan works out what the matched units remove
    /// (PuzzlePanScene.CheckEliminate) and the scene plays it and fires the collect and
    /// eliminate events (PerformEliminate). Then the blocks fall (PSFalling).
    /// </summary>
    public class PSEliminate : FSMState
    {
        private CoreBlockPan m_pan;
        private bool m_performed = false;

        public PSEliminate(CoreBlockPan pan)
        {
            m_pan = pan;
        }

        public override int GetUniqueId()
        {
            return (int)PSState.Eliminating;
        }

        public override string ToString()
        {
            return "Puzzle Eliminating State";
        }

        public override void DoBeforeEntering(IFSMHost host)
        {
            PuzzlePanScene scene = host as PuzzlePanScene;
            scene.UnHint();
            CheckNode node = scene.CheckNodes[CheckTag.EliminateCheck];
            // Readied only when not already running, so an eliminate in progress keeps its state
            // and is not set up again.
            if (node.Status != CheckNodeStatus.InProgress)
            {
                node.SetReady(scene.BlockSwitched);
            }
            // Taken before the perform, so the wave leaves CurrentCombo exactly one above its
            // value on entry, whatever the perform does to it.
            int combo = scene.CurrentCombo;
            m_performed = scene.CheckTagPerform(CheckTag.EliminateCheck);
            if (m_performed)
            {
                scene.Fsm.EliminateWaves++;
                // The wave was scored with the combo before it.
                scene.CurrentCombo = combo + 1;
            }
        }

        public override void Reason(IFSMHost host)
        {
            PuzzlePanScene scene = host as PuzzlePanScene;
            // Reason runs every update, so this waits until the wave has finished playing.
            if (scene.CheckNodes[CheckTag.EliminateCheck].Status == CheckNodeStatus.InProgress)
            {
                return;
            }
            if (m_performed)
            {
                // Cleared so FallCheck is readied once per wave. Without a perform the fall node
                // is not readied, and PSFalling either finds more to eliminate or ends the
                // cascade.
                m_performed = false;
                scene.CheckNodes[CheckTag.FallCheck].SetReady(scene.BlockSwitched);
            }
            scene.Fsm.PerformTransition(new PSToFallingTransition(), scene);
        }
    }
}
