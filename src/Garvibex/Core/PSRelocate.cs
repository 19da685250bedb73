using PelviRio;

namespace Garvibex.Core
{
    /// <summary>
    /// The pan is shuffled: automatically when no move is left (PerformBeforeIdle has already
    /// relocated the pan), or by the refresh prop. The scene plays it (PerformRelocate); then the
    /// new pan is checked for matches, or given back to the player.
    /// </summary>
    public class PSRelocate : FSMState
    {
        private CoreBlockPan m_pan;
        /// <summary>
        /// Once Reason has sent a transition or called PerformBeforeIdle, this stays true so later
        /// Reason calls do nothing. DoBeforeEntering resets it on each entry.
        /// </summary>
        private bool m_decided = false;

        public PSRelocate(CoreBlockPan pan)
        {
            m_pan = pan;
        }

        public override int GetUniqueId()
        {
            return (int)PSState.Relocate;
        }

        public override string ToString()
        {
            return "Puzzle Relocate State";
        }

        public override void DoBeforeEntering(IFSMHost host)
        {
            PuzzlePanScene scene = host as PuzzlePanScene;
            scene.UnHint();
            m_decided = false;
            CheckNode node = scene.CheckNodes[CheckTag.RelocateCheck];
            // On the auto path the pan is already relocated, so the || skips Relocate. On the prop
            // path, Relocate runs here. If it fails, the node ends and the prop manager is told
            // the relocation is over.
            if (scene.ISAutoRelocate || m_pan.Relocate())
            {
                node.SetInProgress();
                scene.PerformRelocate(node);
            }
            else
            {
                GameDebug.LogWarning("The pan cannot be relocated.");
                node.SetEnd();
                scene.ProperManager.RelocateEnd();
            }
        }

        public override void Reason(IFSMHost host)
        {
            PuzzlePanScene scene = host as PuzzlePanScene;
            if (m_decided)
            {
                return;
            }
            CheckNode node = scene.CheckNodes[CheckTag.RelocateCheck];
            // Waits until the scene has finished playing the relocation.
            if (node.Status == CheckNodeStatus.InProgress)
            {
                return;
            }
            // A match formed by the new layout is handled before anything else.
            if (scene.CheckNodes[CheckTag.EliminateCheck].Status == CheckNodeStatus.Ready)
            {
                m_decided = true;
                scene.Fsm.PerformTransition(new PSToEliminateTransition(), scene);
                return;
            }
            // Relocate only runs when CheckValidMove finds no move. If Relocate then fails,
            // control falls through to the idle path below.
            if (!m_pan.CheckValidMove() && m_pan.Relocate())
            {
                // Still no move: shuffle again.
                scene.ISAutoRelocate = true;
                node.SetInProgress();
                scene.PerformRelocate(node);
                return;
            }
            // Back to the player, or the game ends when no move can be made.
            m_decided = true;
            scene.PerformBeforeIdle();
        }
    }
}
