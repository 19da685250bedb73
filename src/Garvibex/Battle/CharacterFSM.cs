/*
 * Drives a character's combat behaviour as a finite state machine kept in step with a Unity
 * Animator. Callers request a behaviour through the Trigger methods, which only record a pending
 * CharacterState. Each frame, Update asks the current state to Reason over that request and over
 * the animator's progress, and a state that decides to move calls PerformTransition.
 * PerformTransition looks up the next state in the table built by BuildFSM, runs the old state's
 * DoBeforeLeaving and the new state's DoBeforeEntering, which flip animator bool parameters, and
 * then swaps CurrentState. Start must run before Update, since it fetches the Animator, hashes the
 * state paths and builds the table.
 */
namespace Garvibex.Battle
{
    using PelviRio;
    using System;
    using UnityEngine;

    /// <summary>
    /// This finite state machine is the crux of the combat.
    /// It is easy to implement and easy to extend as well.
    /// </summary>
    [RequireComponent(typeof(AvatarController))]
    public class CharacterFSM : MonoBehaviour, IFSMSystem, IFSMHost
    {
        #region Constants

        /// <summary>
        /// Animator state paths tested with AnimatorStateInfo.IsName on layer 0, so they must match
        /// the layer and state names in the animator controller.
        /// </summary>
        public const string AttackAnimatorState = "BL.CharacterAttack";
        public const string HitAnimatorState = "BL.CharacterHit";
        public const string HeavyAttackAnimatorState = "BL.CharacterHeavyAttack";

        /// <summary>
        /// Hashed in Start and compared against fullPathHash, so each string must be the exact full
        /// layer-and-state path the controller uses.
        /// </summary>
        const string m_idleAnimatorState = "BL.CharacterIdle";
        const string m_disappearAnimatorState = "BL.CharacterDisappear";

        /// <summary>
        /// Names of bool parameters in the animator controller. Most states set their own parameter
        /// true when entered and false when left. The die parameter is the exception: the die state
        /// sets it, and it is cleared only when the disappear state is left.
        /// </summary>
        public const string IdleParameterName = "CharacterIdle";
        public const string DieParameterName = "CharacterDie";
        public const string AttackParameterName = "CharacterAttack";
        public const string HeavyAttackParameterName = "CharacterHeavyAttack";
        public const string HitParameterName = "CharacterHit";
        public const string RunParameterName = "CharacterRun";
        public const string VertigoParameterName = "CharacterVertigo";
        public const string TalkParameterName = "CharacterTalk";
        public const string ConjureParameterName = "CharacterConjure";
        public const string FallDownParameterName = "CharacterFallDown";
        public const string HeavyRunParameterName = "CharacterHeavyRun";
        public const string VictoryParameterName = "CharacterVictory";
        public const string FailParameterName = "CharacterFail";
        public const string MoveBackParamterName = "CharacterMoveBack";
        public const string ShowParamterName = "CharacterShow";
        public const string HoldonParamterName = "CharacterHoldon";
        public const string PreAttackParamterName = "CharacterPreAttack";

        /// <summary>
        /// Layer index passed to the states' animator queries and to the hit state's recording, so
        /// all clip checks look only at the first layer.
        /// </summary>
        public static readonly int DefaultAnimatorLayer = 0;
        #endregion Constants

        #region Property & Field

        /// <summary>
        /// Fetched once in Start. If the GameObject has no Animator, this stays null;
        /// SetBoolAnimatorParameter then only logs, and GetCurrentAnimatorStateInfo throws.
        /// </summary>
        Animator m_animator;
        public Animator animator
        {
            get { return this.m_animator; }
        }

        private AvatarController m_AvatarCon;

        /// <summary>
        /// Looks up the AvatarController on first access and caches it; RequireComponent on the
        /// class keeps one attached to the same GameObject.
        /// </summary>
        public AvatarController AvatarCon
        {
            get{
                if(this.m_AvatarCon == null)
                {
                    this.m_AvatarCon = this.GetComponent<AvatarController>();
                }

                return this.m_AvatarCon;
            }
        }
        /// <summary>
        /// The state that was current before the last successful transition; the hit state reads it
        /// to return to vertigo or hold-on instead of idle. It stays null until the first
        /// transition and is not touched by ResetState.
        /// </summary>
        IFSMState m_BeforeState;

        public IFSMState BeforeState
        {
            get { return m_BeforeState; }
            private set { m_BeforeState = value; }
        }

        /// <summary>
        /// All states, created once by BuildFSM. Index order is relied on: ResetState treats slot 0
        /// as idle, and TriggerHit casts slot 2 to CharacterHitState.
        /// </summary>
        IFSMState[] m_States;

        int m_IdleAnimatorStateHash;

        public int IdleAnimatorStateHash
        {
            get { return m_IdleAnimatorStateHash; }
            private set { m_IdleAnimatorStateHash = value; }
        }

        int m_DisappearAnimatorStateHash;

        public int DisappearAnimatorStateHash
        {
            get { return m_DisappearAnimatorStateHash; }
            private set { m_DisappearAnimatorStateHash = value; }
        }

        /// <summary>
        /// The pending request that the current state's Reason reads each frame. States clear it
        /// with ResetTriggerState just before acting on it, so each request is consumed once. A
        /// request the current state does not handle stays pending until a later state acts on it
        /// or it is overwritten.
        /// </summary>
        CharacterState m_TriggerState;

        public CharacterState TriggerState
        {
            get { return m_TriggerState; }
            // Once Die is stored, every later assignment is ignored; for example, TriggerDie
            // followed by TriggerIdle leaves Die pending. Only ResetTriggerState and ResetState,
            // which write the field directly, clear it.
            set
            {
                // Since animation of character die is played only once, even the animator receive trigger event,
                // it could not trigger the Character.Die state properly, so here it would be safe to change trigger 
                // state to character die directly.
                if (m_TriggerState != CharacterState.Die)
                {
                    m_TriggerState = value;
                }
            }
        }

        /// <summary>
        /// Writes the field directly, bypassing the setter's die lock, which is how a consumed die
        /// request gets cleared.
        /// </summary>
        public void ResetTriggerState()
        {
            m_TriggerState = CharacterState.NullState;
        }

        /// <summary>
        /// Each trigger only records a request through the setter; nothing changes until the
        /// current state's Reason runs in Update and finds a transition for that request.
        /// </summary>
        public void TriggerIdle()
        {
            TriggerState = CharacterState.Idle;
        }

        public void TriggerAttack()
        {
            TriggerState = CharacterState.Attack;
        }

        public void TriggerRun()
        {
            TriggerState = CharacterState.Run;
        }

        /// <summary>
        /// Unlike the other triggers, this does nothing at all when no Animator was found.
        /// </summary>
        public void TriggerHit()
        {
            // Press the button consecutively.
            if (m_animator != null)
            {
                // If layer 0 is already in the hit clip and less than 90% through, the hit
                // restarts by replaying the recording the hit state began on entering, instead of
                // queuing a new Hit request. For example, normalizedTime 0.5 replays, while 0.95
                // sets TriggerState to Hit.
                AnimatorStateInfo stateInfo = this.GetCurrentAnimatorStateInfo(DefaultAnimatorLayer);
                if (stateInfo.IsName(CharacterFSM.HitAnimatorState) && stateInfo.normalizedTime < 0.9f)
                {
                    // Depends on BuildFSM putting the hit state at index 2; the cast throws if
                    // that order changes.
                    CharacterHitState hitState = (CharacterHitState)m_States[2];
                    hitState.ReHit(m_animator);
                }
                else
                {
                    TriggerState = CharacterState.Hit;
                }
            }
        }

        /// <summary>
        /// After this, the setter ignores every other trigger until the die request is reset.
        /// </summary>
        public void TriggerDie()
        {
            TriggerState = CharacterState.Die;
        }

        public void TriggerVertigo()
        {
            TriggerState = CharacterState.Vertigo;
        }

        public void TriggerTalk()
        {
            TriggerState = CharacterState.Talk;
        }

        public void TriggerConjure()
        {
            TriggerState = CharacterState.Conjure;
        }

        public void TriggerHeavyAttack()
        {
            TriggerState = CharacterState.HeavyAttack;
        }

        public void TriggerFallDown()
        {
            TriggerState = CharacterState.FallDown;
        }

        public void TriggerHeavyRun()
        {
            TriggerState = CharacterState.HeavyRun;
        }

        public void TriggerVictory()
        {
            TriggerState = CharacterState.Victory;
        }

        public void TriggerFail()
        {
            TriggerState = CharacterState.Fail;
        }

        public void TriggerMoveBack()
        {
            TriggerState = CharacterState.MoveBack;
        }

        public void TriggerShow()
        {
            TriggerState = CharacterState.Show;
        }

        public void TriggerHoldon()
        {
            TriggerState = CharacterState.Holdon;
        }

        public void TriggerPreAtttack()
        {
            TriggerState = CharacterState.PreAttack;
        }

        /// <summary>
        /// Empty hooks for subclasses. The die state calls InitDieState when entered and
        /// TriggerDisappear when left. The disappear state calls DisappearReason every frame as its
        /// only Reason logic, so leaving the disappear state depends on an override performing the
        /// transition to idle.
        /// </summary>
        public virtual void InitDieState()
        {
        }

        public virtual void TriggerDisappear()
        {
        }

        public virtual void DisappearReason()
        {
        }
        #endregion

        #region Functions

        /// <summary>
        /// Must run before the first Update, which calls into the CurrentState that BuildFSM sets.
        /// A missing Animator is only logged here, and the machine is still built.
        /// </summary>
        public void Start()
        {
            m_animator = GetComponent<Animator>();
            if (m_animator == null)
            {
                GameDebug.LogError("Cannot find animator on game object, missing component");
            }

            // Matched against fullPathHash: the idle hash by the idle state before it accepts
            // requests, and the disappear hash by the die state to know when to move on.
            IdleAnimatorStateHash = Animator.StringToHash(m_idleAnimatorState);
            DisappearAnimatorStateHash = Animator.StringToHash(m_disappearAnimatorState);

            BuildFSM();
        }

        /// <summary>
        /// Reason runs before Act, so if Reason performs a transition, Act runs on the new state in
        /// the same frame.
        /// </summary>
        public virtual void Update()
        {
            // Perform the StateMachine

            CurrentState.Reason(this);
            CurrentState.Act(this);
        }

        #endregion

        #region IFSMSystem Members

        IFSMState m_currentState;
        public IFSMState CurrentState
        {
            private set { m_currentState = value; }
            get { return m_currentState; }
        }

        /// <summary>
        /// Logs and then throws NullReferenceException when no Animator was found, and
        /// ArgumentException for a negative layer; any other layer value goes straight to Unity.
        /// </summary>
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            if (m_animator == null)
            {
                PelviRio.GameDebug.LogError("Cannot find animator on game object, missing component");
                throw new NullReferenceException();
            }

            if (layerIndex < 0)
            {
                PelviRio.GameDebug.LogError("The layerIndex is invalid");
                throw new ArgumentException();
            }

            return m_animator.GetCurrentAnimatorStateInfo(layerIndex);
        }

        /// <summary>
        /// When the Animator is missing, this only logs, so the states' entering and leaving hooks
        /// do not throw.
        /// </summary>
        public void SetBoolAnimatorParameter(string parameterName, bool value)
        {
            if (m_animator != null)
            {
                m_animator.SetBool(parameterName, value);
            }
            else
            {
                GameDebug.LogError(string.Format("The animator is null."));
            }
        }

        /// <summary>
        /// The core method of this class.
        /// When we need to perform a transition, we call this method.
        /// 
        /// It checks the transition and the result state to ensure
        /// that the result is valid, then it performs the transition
        /// between the last state and current state. Such as:
        /// HitPointRepeateState.DoBeforeLeaving()
        /// HitState.DoBeforeEntering
        /// </summary>
        /// <param name="transition">The transition performed</param>
        /// <param name="host">Who perform the transition</param>
        public void PerformTransition(IFSMTransition transition, IFSMHost host)
        {
            // Invalid Transition
            if (InvalidTransition.IsValidTransition(transition) == false)
            {
                GameDebug.Log("Invalid transition.");
                return;
            }

            // Asks the current state's own transition table built in BuildFSM. A null result, or
            // one that is not among m_States, is logged below and the transition is dropped
            // without calling any hooks.
            IFSMState resultState = CurrentState.GetNextState(transition);

            // Invalid Result State
            if (IsValidState(resultState) == false)
            {
                if (resultState != null)
                {
                    GameDebug.LogError(string.Format("The state is invaild, id: {0}", resultState.GetUniqueId()));
                }
                else
                {
                    GameDebug.LogError(string.Format("The state is null"));
                }
                return;
            }

            // A transition back to the current state is ignored, so no hooks run and BeforeState
            // keeps its value.
            if (resultState == CurrentState)
            {
                return;
            }

            // Recorded before the hooks run. Both hooks still see the old state as CurrentState,
            // because it is swapped only on the last line.
            BeforeState = CurrentState;

            // Leaving runs before entering. For example, going from idle to attack sets
            // CharacterIdle false first, and then the attack state's entering hook runs.
            CurrentState.DoBeforeLeaving(host);
            resultState.DoBeforeEntering(host);

            CurrentState = resultState;
        }

        /// <summary>
        /// Build the finite state machine.
        /// </summary>
        void BuildFSM()
        {
            // Each state object is created once and shared by every transition that targets it,
            // which is why IsValidState can compare by reference.
            CharacterIdleState idleState = new CharacterIdleState();
            CharacterAttackState attackState = new CharacterAttackState();
            CharacterHitState hitState = new CharacterHitState();
            CharacterDieState dieState = new CharacterDieState();
            CharacterDisappearState disappearState = new CharacterDisappearState();
            CharacterRunState runState = new CharacterRunState();
            CharacterVertigoState vertigoState = new CharacterVertigoState();
            CharacterTalkState talkState = new CharacterTalkState();
            CharacterConjureState conjureState = new CharacterConjureState();
            CharacterHeavyAttackState heavyAttackState = new CharacterHeavyAttackState();
            CharacterFallDownState fallDownState = new CharacterFallDownState();
            CharacterHeavyRunState heavyRunState = new CharacterHeavyRunState();
            CharacterVictoryState victoryState = new CharacterVictoryState();
            CharacterFailState failState = new CharacterFailState();
            CharacterMoveBackState moveBackState = new CharacterMoveBackState();
            CharacterShowState showState = new CharacterShowState();
            CharacterHoldonState holdonState = new CharacterHoldonState();
            CharacterPreAttackState preAttackState = new CharacterPreAttackState();

            // Indices 0 through 17 are filled below, and ResetState and TriggerHit depend on that
            // order.
            m_States = new IFSMState[19];

            m_States[0] = idleState;
            m_States[1] = attackState;
            m_States[2] = hitState;
            m_States[3] = dieState;
            m_States[4] = disappearState;
            m_States[5] = runState;
            m_States[6] = vertigoState;
            m_States[7] = talkState;
            m_States[8] = conjureState;
            m_States[9] = heavyAttackState;
            m_States[10] = fallDownState;
            m_States[11] = heavyRunState;
            m_States[12] = victoryState;
            m_States[13] = failState;
            m_States[14] = moveBackState;
            m_States[15] = showState;
            m_States[16] = holdonState;
            m_States[17] = preAttackState;

            // Add transition for idle:
            // Idle
            idleState.AddTransition(new StartAttackTransition(), attackState);
            // Idle acts as the hub: it reaches every other state except disappear and hold-on, and
            // every state except die and pre-attack has a transition back to idle.
            idleState.AddTransition(new StartHitTransition(), hitState);
            idleState.AddTransition(new StartDieTransition(), dieState);
            idleState.AddTransition(new StartRunTransition(), runState);
            idleState.AddTransition(new StartVertigoTransition(), vertigoState);
            idleState.AddTransition(new StartTalkTransition(), talkState);
            idleState.AddTransition(new StartConjureTransition(), conjureState);
            idleState.AddTransition(new StartHeavyAttackTransition(), heavyAttackState);
            idleState.AddTransition(new StartFallDownTransition(), fallDownState);
            idleState.AddTransition(new StartHeavyRunTransition(), heavyRunState);
            idleState.AddTransition(new StartVictoryTransition(), victoryState);
            idleState.AddTransition(new StartFailTransition(), failState);
            idleState.AddTransition(new StartMoveBackTransition(), moveBackState);
            idleState.AddTransition(new StartShowTransition(), showState);
            idleState.AddTransition(new StartPreAttackTransition(), preAttackState);

            // Attack
            attackState.AddTransition(new StartIdleTransition(), idleState);
            attackState.AddTransition(new StartRunTransition(), runState);
            attackState.AddTransition(new StartHitTransition(), hitState);
            attackState.AddTransition(new StartDieTransition(), dieState);
            attackState.AddTransition(new StartVictoryTransition(), victoryState);
            attackState.AddTransition(new StartMoveBackTransition(), moveBackState);

            // Hit
            hitState.AddTransition(new StartIdleTransition(), idleState);
            hitState.AddTransition(new StartAttackTransition(), attackState);
            // Only idle, attack, hit, vertigo and hold-on have a die transition. Die leads only to
            // disappear, through FinishDieTransition, and disappear leads only back to idle.
            hitState.AddTransition(new StartDieTransition(), dieState);
            hitState.AddTransition(new StartVertigoTransition(), vertigoState);
            hitState.AddTransition(new StartHoldonTransition(), holdonState);

            // Die
            dieState.AddTransition(new FinishDieTransition(), disappearState);

            // Disappear
            disappearState.AddTransition(new StartIdleTransition(), idleState);

            // Run
            runState.AddTransition(new StartIdleTransition(), idleState);
            runState.AddTransition(new StartAttackTransition(), attackState);
            runState.AddTransition(new StartTalkTransition(), talkState);
            runState.AddTransition(new StartHeavyAttackTransition(), heavyAttackState);
            runState.AddTransition(new StartFallDownTransition(), fallDownState);
            runState.AddTransition(new StartVictoryTransition(), victoryState);

            // Vertigo
            vertigoState.AddTransition(new StartIdleTransition(), idleState);
            vertigoState.AddTransition(new StartHitTransition(), hitState);
            vertigoState.AddTransition(new StartDieTransition(), dieState);

            // Talk
            talkState.AddTransition(new StartIdleTransition(), idleState);
            talkState.AddTransition(new StartRunTransition(), runState);

            // Conjure
            conjureState.AddTransition(new StartIdleTransition(), idleState);
            conjureState.AddTransition(new StartAttackTransition(), attackState);
            conjureState.AddTransition(new StartRunTransition(), runState);
            conjureState.AddTransition(new StartHeavyAttackTransition(), heavyAttackState);
            conjureState.AddTransition(new StartHeavyRunTransition(), heavyRunState);

            // HeavyAttack
            heavyAttackState.AddTransition(new StartIdleTransition(), idleState);
            heavyAttackState.AddTransition(new StartRunTransition(), runState);
            heavyAttackState.AddTransition(new StartMoveBackTransition(), moveBackState);

            // FallDown
            fallDownState.AddTransition(new StartIdleTransition(), idleState);
            fallDownState.AddTransition(new StartRunTransition(), runState);

            // HeavyRun
            heavyRunState.AddTransition(new StartIdleTransition(), idleState);
            heavyRunState.AddTransition(new StartHeavyAttackTransition(), heavyAttackState);

            // Victory
            victoryState.AddTransition(new StartIdleTransition(), idleState);

            // Fail
            failState.AddTransition(new StartIdleTransition(), idleState);

            // MoveBack
            moveBackState.AddTransition(new StartIdleTransition(), idleState);
            moveBackState.AddTransition(new StartVictoryTransition(), victoryState);
            moveBackState.AddTransition(new StartRunTransition(), runState);

            // Show
            showState.AddTransition(new StartIdleTransition(), idleState);

            // Holdon
            holdonState.AddTransition(new StartIdleTransition(), idleState);
            // Pre-attack's only exit is hold-on, and hold-on can go to idle, attack, hit, die or
            // vertigo.
            holdonState.AddTransition(new StartAttackTransition(), attackState);
            holdonState.AddTransition(new StartHitTransition(), hitState);
            holdonState.AddTransition(new StartDieTransition(), dieState);
            holdonState.AddTransition(new StartVertigoTransition(), vertigoState);

            // PreAttack
            preAttackState.AddTransition(new StartHoldonTransition(), holdonState);

            // Allow user manually change the current state, so it could reset the animator parameter.
            CurrentState = idleState;
        }

        /// <summary>
        /// Rest the fsm state, it's a little bit hack.
        /// </summary>
        public void ResetState()
        {
            // Does nothing before Start has built the states.
            if (m_States != null)
            {
                // Assigned directly, so no leaving or entering hooks run: animator bools set by
                // the previous state are not cleared, and BeforeState is left as it was.
                // BuildFSM's initial assignment of idle likewise sets no animator parameter.
                CurrentState = m_States[0];
                // Written to the field to bypass the setter, so a pending die request is cleared
                // as well.
                m_TriggerState = CharacterState.NullState;
            }
        }

        /// <summary>
        /// Check whether each state class is unique.
        /// </summary>
        /// <param name="state"></param>
        /// <returns></returns>
        bool IsValidState(IFSMState state)
        {
            bool result = false;

            // Passes only if the general check accepts the state and the very same instance is one
            // of this machine's states, so a state object belonging to another CharacterFSM is
            // rejected.
            if (InvalidState.IsValidState(state))
            {
                foreach (IFSMState fsmState in m_States)
                {
                    if (fsmState == state)
                    {
                        result = true;
                        break;
                    }
                }
            }
            return result;
        }
        #endregion
    }
}
