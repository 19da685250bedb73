// Stand-in for DOTween: Tween, the base of Tweener and Sequence. A tween's clock starts when it is made; after its
// delay it takes its start value, plays each loop over its duration (-1 loops: for ever), sets the end value and
// fires OnComplete. Standalone tweens are advanced by DOTween's driver each frame; a Sequence advances its parts.
using System;
using UnityEngine;

namespace DG.Tweening
{
    public abstract class Tween
    {
        internal float m_Delay;
        internal int m_Loops = 1;
        internal LoopType m_LoopType = LoopType.Restart;
        internal TweenCallback m_OnComplete;
        internal TweenCallback m_OnUpdate;
        // The component a shortcut (DOMove, DOFade, ...) works on; null for DOTween.To and sequences.
        internal Component m_Target;
        internal Sequence m_Parent;
        internal bool m_Started;
        internal bool m_Completed;
        internal bool m_Killed;
        // Time since the tween was made (standalone tweens only).
        internal float m_Elapsed;

        internal Tween()
        {
        }

        // The time one pass takes times the loops (not the delay); infinite loops give +Infinity.
        public float Duration()
        {
            if (m_Loops == -1)
            {
                return float.PositiveInfinity;
            }
            return LoopDuration() * m_Loops;
        }

        // Stops the tween; with complete it first jumps to the end and fires OnComplete.
        public void Kill(bool complete = false)
        {
            if (m_Killed)
            {
                return;
            }
            if (complete)
            {
                ForceComplete();
            }
            m_Killed = true;
        }

        internal bool IsTargetGone
        {
            get
            {
                return !ReferenceEquals(m_Target, null) && m_Target == null;
            }
        }

        // Delay plus all loops: the room the tween takes inside a sequence.
        internal float Span()
        {
            return m_Delay + Duration();
        }

        // One pass, without delay or loops.
        internal abstract float LoopDuration();

        // Takes the start values; called once, when the delay is over.
        internal abstract void Startup();

        // Puts the target where it is at time `time` of pass `loop` (0-based); `final` on the very end.
        internal abstract void Apply(int loop, float time, float loopDuration, bool final);

        // Moves the tween to `time` seconds after it was made (delay included).
        internal void Goto(float time)
        {
            if (m_Killed || m_Completed || time < m_Delay)
            {
                return;
            }
            if (!m_Started)
            {
                m_Started = true;
                Startup();
            }
            float loopDuration = LoopDuration();
            float local = time - m_Delay;
            if (m_Loops != -1 && local >= loopDuration * m_Loops)
            {
                ForceComplete();
                return;
            }
            int loop = 0;
            float inLoop = local;
            if (loopDuration > 0f)
            {
                loop = (int)Math.Floor(local / loopDuration);
                inLoop = local - loop * loopDuration;
            }
            Apply(loop, inLoop, loopDuration, false);
            Fire(m_OnUpdate);
        }

        // Jumps to the end (the end of the first pass for infinite loops) and fires OnComplete.
        internal void ForceComplete()
        {
            if (m_Killed || m_Completed)
            {
                return;
            }
            if (!m_Started)
            {
                m_Started = true;
                Startup();
            }
            float loopDuration = LoopDuration();
            Apply(m_Loops == -1 ? 0 : m_Loops - 1, loopDuration, loopDuration, true);
            m_Completed = true;
            Fire(m_OnUpdate);
            Fire(m_OnComplete);
        }

        // Callbacks run as in DOTween's safe mode: an exception is logged and the tween goes on.
        internal static void Fire(TweenCallback callback)
        {
            if (callback == null)
            {
                return;
            }
            try
            {
                callback();
            }
            catch (Exception e)
            {
                Debug.LogError("DOTween callback: " + e);
            }
        }
    }
}
