/*
 * Plays a state-machine action on an NPC that the manager has registered under playerId. Every
 * action except Run with Move ends the step before RunPlot returns. Run with Move turns the NPC
 * toward MoveTo and tweens it there over Duration seconds with DOTween. That step ends only when
 * the tween completes: OnEnd switches the NPC to idle, waits one frame, then calls PlotEnd. When
 * no NPC is registered under playerId, no action is triggered.
 */
using UnityEngine;
using System.Collections;
using Garvibex.Battle;
using DG.Tweening;

namespace Garvibex.PlotScene
{
    [AddComponentMenu("Utility/PlotUnit/Npc Action PlotUnit")]
    public class NpcActionPlotUnit : PlotUnitBase 
    {
	    public int playerId;
        public CharActionType Action;
        public bool Move;
        public float Duration;
        public Vector3 MoveTo;

        void Awake()
        {
            Type = PlotMode.NpcAction;
        }

        public override void RunPlot(int index)
        {
            CreatNpcPlotUnit npc = m_Manager.GetNpc(playerId);

            if (npc != null)
            {
                CharacterFSM fsm = npc.NpcFSM;
                switch (Action)
                { 
                    case CharActionType.Idle:
                        fsm.TriggerIdle();
                        break;
                    case CharActionType.Attack:
                        fsm.TriggerAttack();
                        break;
                    case CharActionType.Die:
                        fsm.TriggerDie();
                        break;
                    case CharActionType.Hit:
                        fsm.TriggerHit();
                        break;
                    case CharActionType.Run:
                        fsm.TriggerRun();
                        if (Move)
                        {
                            // Looks at MoveTo at the NPC's own height so it turns only around the
                            // vertical axis; from (0,2,0) toward (3,5,4) it faces (3,2,4).
                            fsm.transform.LookAt(new Vector3(MoveTo.x, fsm.transform.position.y, MoveTo.z));
                            fsm.transform.DOMove(MoveTo, Duration).OnComplete(OnEnd); 
                        }
                        break;
                    case CharActionType.Talk:
                        fsm.TriggerTalk();
                        break;
                }
            }

            // True exactly in the cases where no tween was started, so those steps end here.
            if (Action != CharActionType.Run || !Move)
            {
                PlotEnd();
            }
        }

        void OnEnd()
        {
            StartCoroutine(OnActionEnd());
        }

        IEnumerator OnActionEnd()
        {
            CreatNpcPlotUnit npc = m_Manager.GetNpc(playerId);
            npc.NpcFSM.TriggerIdle();
            // Yielding a plain value resumes the coroutine on the next frame, so PlotEnd comes one
            // frame after idle is triggered.
            yield return 1;
            PlotEnd();
        }
    }
}
