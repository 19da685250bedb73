using PelviRio;

namespace Garvibex.Core
{
    /// <summary>
    /// The blocks fall and the pan refills (PuzzlePanScene.PerformFall). After a fall the pan is
    /// checked again for matches (PSEliminate). When a cascade is over: at the end of a player's
    /// move the scene fires the eliminate end to the battle (EndFalling) and the pan locks while
    /// the battle acts; during the round-end checks it goes back to PSLock to continue them.
    /// </summary>
    public class PSFalling : FSMState
    {
        private CoreBlockPan m_pan;
        private bool m_fell = false;

        public PSFalling(CoreBlockPan pan)
        {
            m_pan = pan;
        }

        public override int GetUniqueId()
        {
            return (int)PSState.Falling;
        }

        public override string ToString()
        {
            return "Puzzle Falling State";
        }

        public override void DoBeforeEntering(IFSMHost host)
        {
            PuzzlePanScene scene = host as PuzzlePanScene;
            // Cleared on every entry. Without a Ready fall node (one already running, or none
            // asked for) nothing is performed here and Reason waits or decides.
            m_fell = false;
            if (scene.CheckNodes[CheckTag.FallCheck].Status == CheckNodeStatus.Ready)
            {
                m_fell = scene.CheckTagPerform(CheckTag.FallCheck);
            }
        }

        public override void Reason(IFSMHost host)
        {
            PuzzlePanScene scene = host as PuzzlePanScene;
            CheckNode fallNode = scene.CheckNodes[CheckTag.FallCheck];
            if (fallNode.Status == CheckNodeStatus.InProgress)
            {
                return;
            }
            if (fallNode.Status == CheckNodeStatus.Ready)
            {
                // Something asked for another fall meanwhile.
                m_fell = scene.CheckTagPerform(CheckTag.FallCheck) || m_fell;
                return;
            }
            // An eliminate asked for by something else also goes back to PSEliminate, even when
            // nothing fell.
            if (m_fell || scene.CheckNodes[CheckTag.EliminateCheck].Status == CheckNodeStatus.Ready)
            {
                // The fallen and new blocks may match.
                m_fell = false;
                scene.Fsm.PerformTransition(new PSToEliminateTransition(), scene);
                return;
            }
            EndCascade(scene);
        }

        private void EndCascade(PuzzlePanScene scene)
        {
            int waves = scene.Fsm.EliminateWaves;
            // Cleared before the transition, so the next cascade counts from zero whatever happens
            // below.
            scene.Fsm.EliminateWaves = 0;
            // During the round-end checks, or when the stage is not Running, neither the battle
            // nor the player gets the pan here; PSLock carries on.
            if (scene.CurrentStage == PanStage.Running && !scene.RoundEnd)
            {
                if (waves > 0)
                {
                    // The player's move (or a prop, or a skill) is over: the battle acts on it,
                    // and its turn end (BattleTurnEnd) unlocks the pan.
                    scene.EndFalling();
                }
                else if (scene.BattleMain.InitBattleOk)
                {
                    // Nothing was eliminated: no turn for the battle, back to the player. Before the battle is
                    // ready the pan stays locked: its init end (HandlerBattleInitEnd) hands the pan over.
                    scene.Fsm.BackToIdle = true;
                }
            }
            // Every cascade ends in PSLock. The flags above tell it what to do next.
            scene.Fsm.PerformTransition(new PSToLockTransition(), scene);
        }
    }
}
