// Stand-in for DOTween: the chain methods on tweens (OnComplete, SetEase, SetDelay, SetLoops, ...). Each returns the
// tween it was called on, so they chain on a Tweener, a Sequence or a Tween alike.
using UnityEngine;

namespace DG.Tweening
{
    public static class TweenSettingsExtensions
    {
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.m_OnComplete = action;
            return t;
        }

        // Called each time the tween moves.
        public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween
        {
            t.m_OnUpdate = action;
            return t;
        }

        // Path tweens: called with the waypoint's index when it is reached.
        public static T OnWaypointChange<T>(this T t, TweenCallback<int> action) where T : Tween
        {
            Tweener tweener = t as Tweener;
            if (tweener != null)
            {
                tweener.m_OnWaypointChange = action;
            }
            return t;
        }

        // Sequences play their time line evenly; the ease is for tweeners.
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            Tweener tweener = t as Tweener;
            if (tweener != null)
            {
                tweener.m_Ease = ease;
            }
            return t;
        }

        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            if (!t.m_Started)
            {
                t.m_Delay = delay;
            }
            return t;
        }

        // loops = -1: for ever. Sequences play once.
        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
        {
            if (t is Sequence)
            {
                Debug.LogWarning("DOTween stand-in: loops on a Sequence are not played");
                return t;
            }
            if (!t.m_Started)
            {
                t.m_Loops = loops == -1 ? -1 : System.Math.Max(1, loops);
                t.m_LoopType = loopType;
            }
            return t;
        }

        // The end value is taken as an offset from the start value.
        public static T SetRelative<T>(this T t) where T : Tween
        {
            Tweener tweener = t as Tweener;
            if (tweener != null && !t.m_Started)
            {
                tweener.m_IsRelative = true;
            }
            return t;
        }

        // Path tweens: the transform turns to face along the path.
        public static T SetLookAt<T>(this T t, float lookAhead) where T : Tween
        {
            Tweener tweener = t as Tweener;
            if (tweener != null)
            {
                tweener.m_LookAhead = System.Math.Max(0f, lookAhead);
            }
            return t;
        }

        // The duration given is a speed, in units per second.
        public static T SetSpeedBased<T>(this T t, bool isSpeedBased) where T : Tween
        {
            Tweener tweener = t as Tweener;
            if (tweener != null && !t.m_Started)
            {
                tweener.m_SpeedBased = isSpeedBased;
            }
            return t;
        }

        // Tweens play from the moment they are made; Play has nothing left to start.
        public static T Play<T>(this T t) where T : Tween
        {
            return t;
        }
    }
}
