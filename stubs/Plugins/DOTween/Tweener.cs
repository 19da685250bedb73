// Stand-in for DOTween: Tweener, a tween of one value (made by DOTween.To and the DOxxx shortcuts), and the value
// kinds it can move (float, int, Vector2, Vector3, Color).
using System;
using UnityEngine;

namespace DG.Tweening
{
    public abstract class Tweener : Tween
    {
        // Seconds per pass, or units per second once SetSpeedBased.
        internal float m_Duration;
        internal Ease m_Ease = Ease.OutQuad;
        internal bool m_IsRelative;
        internal bool m_SpeedBased;
        internal TweenCallback<int> m_OnWaypointChange;
        // SetLookAt's look-ahead; below zero: no look-at.
        internal float m_LookAhead = -1f;

        internal Tweener(Component target, float duration)
        {
            m_Target = target;
            m_Duration = duration;
        }

        internal override float LoopDuration()
        {
            if (!m_SpeedBased)
            {
                return m_Duration;
            }
            float distance = Distance();
            return m_Duration > 0f ? distance / m_Duration : 0f;
        }

        // The length covered by one pass, for speed-based tweens (from the current values until the tween starts).
        internal abstract float Distance();

        // The eased position in the pass (0 start, 1 end; some eases overshoot), with Yoyo's odd passes reversed.
        internal float Progress(int loop, float time, float loopDuration, bool final)
        {
            float fraction = final || loopDuration <= 0f ? 1f : Mathf.Clamp01(time / loopDuration);
            if (m_LoopType == LoopType.Yoyo && loop % 2 == 1)
            {
                fraction = 1f - fraction;
            }
            return EaseFunctions.Evaluate(m_Ease, fraction);
        }
    }

    // A Tweener of a value that a getter reads and a setter writes.
    internal class ValueTweener<T> : Tweener
    {
        private readonly DOGetter<T> m_Getter;
        private readonly DOSetter<T> m_Setter;
        private readonly T m_EndValue;
        private readonly ValueKind<T> m_Kind;
        // Applied to the end value of a tween that is not relative (DORotate's shortest way).
        internal Func<T, T, T> m_AdjustEnd;
        private T m_Start;
        private T m_End;

        internal ValueTweener(Component target, DOGetter<T> getter, DOSetter<T> setter, T endValue, float duration,
            ValueKind<T> kind) : base(target, duration)
        {
            m_Getter = getter;
            m_Setter = setter;
            m_EndValue = endValue;
            m_Kind = kind;
        }

        internal override float Distance()
        {
            if (m_Started)
            {
                return m_Kind.Distance(m_Start, m_End);
            }
            T start = m_Getter();
            return m_Kind.Distance(start, EndFrom(start));
        }

        internal override void Startup()
        {
            m_Start = m_Getter();
            m_End = EndFrom(m_Start);
            // A speed-based tween's pass time is fixed by the distance it has when it starts.
            if (m_SpeedBased)
            {
                m_Duration = LoopDuration();
                m_SpeedBased = false;
            }
        }

        private T EndFrom(T start)
        {
            if (m_IsRelative)
            {
                return m_Kind.Add(start, m_EndValue);
            }
            return m_AdjustEnd != null ? m_AdjustEnd(start, m_EndValue) : m_EndValue;
        }

        internal override void Apply(int loop, float time, float loopDuration, bool final)
        {
            if (IsTargetGone)
            {
                return;
            }
            float progress = Progress(loop, time, loopDuration, final);
            T from = m_Start;
            T to = m_End;
            if (m_LoopType == LoopType.Incremental && loop > 0)
            {
                from = m_Kind.Lerp(m_Start, m_End, loop);
                to = m_Kind.Lerp(m_Start, m_End, loop + 1);
            }
            m_Setter(m_Kind.Lerp(from, to, progress));
        }
    }

    // How a Tweener interpolates, adds and measures one kind of value (interpolation is unclamped, for OutBack and
    // the elastic eases).
    internal class ValueKind<T>
    {
        internal Func<T, T, float, T> Lerp;
        internal Func<T, T, T> Add;
        internal Func<T, T, float> Distance;
    }

    internal static class ValueKinds
    {
        internal static readonly ValueKind<float> Float = new ValueKind<float>
        {
            Lerp = (a, b, t) => a + (b - a) * t,
            Add = (a, b) => a + b,
            Distance = (a, b) => Math.Abs(b - a),
        };

        internal static readonly ValueKind<int> Int = new ValueKind<int>
        {
            Lerp = (a, b, t) => (int)Math.Round(a + (b - a) * (double)t),
            Add = (a, b) => a + b,
            Distance = (a, b) => Math.Abs(b - a),
        };

        internal static readonly ValueKind<Vector2> Vector2 = new ValueKind<Vector2>
        {
            Lerp = (a, b, t) => new UnityEngine.Vector2(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t),
            Add = (a, b) => new UnityEngine.Vector2(a.x + b.x, a.y + b.y),
            Distance = (a, b) => (float)Math.Sqrt((b.x - a.x) * (b.x - a.x) + (b.y - a.y) * (b.y - a.y)),
        };

        internal static readonly ValueKind<Vector3> Vector3 = new ValueKind<Vector3>
        {
            Lerp = (a, b, t) => new UnityEngine.Vector3(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t),
            Add = (a, b) => new UnityEngine.Vector3(a.x + b.x, a.y + b.y, a.z + b.z),
            Distance = (a, b) => Length(b.x - a.x, b.y - a.y, b.z - a.z),
        };

        internal static readonly ValueKind<Color> Color = new ValueKind<Color>
        {
            Lerp = (a, b, t) => new UnityEngine.Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t,
                a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t),
            Add = (a, b) => new UnityEngine.Color(a.r + b.r, a.g + b.g, a.b + b.b, a.a + b.a),
            Distance = (a, b) => Length(b.r - a.r, b.g - a.g, b.b - a.b) + Math.Abs(b.a - a.a),
        };

        internal static float Length(float x, float y, float z)
        {
            return (float)Math.Sqrt(x * x + y * y + z * z);
        }
    }
}
