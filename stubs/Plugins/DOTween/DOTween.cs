// Stand-in for DOTween: the static DOTween class (Sequence, To, KillAll) and the driver that advances every live
// tween on the engine's frame loop. The driver is a MonoBehaviour on a hidden "[DOTween]" object kept across scene
// loads; when the host's EngineHost.Reset has destroyed it, the next tween made builds a new one and the tweens of
// the old world are dropped.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public static class DOTween
    {
        // Standalone tweens (not parts of a sequence) that are still playing.
        private static readonly List<Tween> s_Tweens = new List<Tween>();
        private static DOTweenDriver s_Driver;

        public static Sequence Sequence()
        {
            return Register(new Sequence());
        }

        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            return Register(new ValueTweener<float>(null, getter, setter, endValue, duration, ValueKinds.Float));
        }

        public static Tweener To(DOGetter<int> getter, DOSetter<int> setter, int endValue, float duration)
        {
            return Register(new ValueTweener<int>(null, getter, setter, endValue, duration, ValueKinds.Int));
        }

        // A virtual tween: hands the setter the values from `from` to `to`.
        public static Tweener To(DOSetter<float> setter, float from, float to, float duration)
        {
            return Register(new ValueTweener<float>(null, () => from, setter, to, duration, ValueKinds.Float));
        }

        public static int KillAll(bool complete)
        {
            int count = 0;
            foreach (Tween tween in s_Tweens.ToArray())
            {
                if (!tween.m_Killed && !tween.m_Completed && tween.m_Parent == null)
                {
                    tween.Kill(complete);
                    count++;
                }
            }
            s_Tweens.RemoveAll(t => t.m_Killed || t.m_Completed);
            return count;
        }

        // Kills the standalone tweens working on `target` (DOKill).
        internal static int Kill(Component target, bool complete)
        {
            int count = 0;
            foreach (Tween tween in s_Tweens.ToArray())
            {
                if (ReferenceEquals(tween.m_Target, target) && !tween.m_Killed && !tween.m_Completed && tween.m_Parent == null)
                {
                    tween.Kill(complete);
                    count++;
                }
            }
            return count;
        }

        internal static T Register<T>(T tween) where T : Tween
        {
            if (s_Driver == null)
            {
                // No driver, or the host destroyed it with everything else: the tweens left belong to a world that
                // is gone.
                s_Tweens.Clear();
                GameObject host = new GameObject("[DOTween]");
                UnityEngine.Object.DontDestroyOnLoad(host);
                s_Driver = host.AddComponent<DOTweenDriver>();
            }
            s_Tweens.Add(tween);
            return tween;
        }

        // One frame: every standalone tween moves on by deltaTime. A tween whose target was destroyed stops.
        internal static void Update(float deltaTime)
        {
            foreach (Tween tween in s_Tweens.ToArray())
            {
                if (tween.m_Killed || tween.m_Completed || tween.m_Parent != null)
                {
                    continue;
                }
                if (tween.IsTargetGone)
                {
                    tween.m_Killed = true;
                    continue;
                }
                try
                {
                    tween.m_Elapsed += deltaTime;
                    tween.Goto(tween.m_Elapsed);
                }
                catch (Exception e)
                {
                    Debug.LogError("DOTween: a tween failed and was killed: " + e);
                    tween.m_Killed = true;
                }
            }
            s_Tweens.RemoveAll(t => t.m_Killed || t.m_Completed || t.m_Parent != null);
        }
    }

    // The hidden component whose Update drives DOTween.
    internal class DOTweenDriver : MonoBehaviour
    {
        private void Update()
        {
            // Only Update with the scaled Time.deltaTime drives tweens here; DOTween also has
            // late, fixed and unscaled updates and its own timeScale.
            DOTween.Update(Time.deltaTime);
        }
    }
}
