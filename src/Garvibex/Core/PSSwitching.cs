using PelviRio;

namespace Garvibex.Core
{
    /// <summary>
    /// Two blocks are being switched. PuzzlePanScene.TrySwitchTwoWrapper animates the switch and
    /// its CheckAfterSwitch leaves this state: to PSEliminate when the switch matches, back to
    /// PSIdle (through PerformBeforeIdle) when the blocks swap back, to PSLock after a forced switch.
    /// </summary>
    public class PSSwitching : FSMState
    {
        private CoreBlockPan m_pan;

        public PSSwitching(CoreBlockPan pan)
        {
            m_pan = pan;
        }

        public override int GetUniqueId()
        {
            return (int)PSState.Switching;
        }

        public override string ToString()
        {
            return "Puzzle Switching State";
        }

        /// <summary>
        /// Clears the hint before the switch plays.
        /// </summary>
        public override void DoBeforeEntering(IFSMHost host)
        {
            PuzzlePanScene scene = host as PuzzlePanScene;
            scene.UnHint();
        }

        /// <summary>
        /// Empty on purpose: the scene's CheckAfterSwitch leaves this state, so nothing is polled
        /// here.
        /// </summary>
        public override void Reason(IFSMHost host)
        {
        }
    }
}
