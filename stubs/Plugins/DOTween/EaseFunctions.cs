// Stand-in for DOTween: the easing curves of the Ease values the game uses (the usual Penner curves).
using System;

namespace DG.Tweening
{
    internal static class EaseFunctions
    {
        /// <summary>
        /// Back eases always use this overshoot here. DOTween starts from the same 1.70158 by
        /// default, but SetEase(ease, overshoot) can change it there.
        /// </summary>
        private const float BackOvershoot = 1.70158f;

        // t in [0, 1] -> eased progress (0 at the start, 1 at the end).
        internal static float Evaluate(Ease ease, float t)
        {
            if (t <= 0f)
            {
                return 0f;
            }
            if (t >= 1f)
            {
                return 1f;
            }
            switch (ease)
            {
                case Ease.InSine:
                    return 1f - (float)Math.Cos(t * Math.PI / 2);
                case Ease.OutQuad:
                    return 1f - (1f - t) * (1f - t);
                case Ease.InCubic:
                    return t * t * t;
                case Ease.OutCubic:
                    return 1f - (float)Math.Pow(1f - t, 3);
                case Ease.InOutQuint:
                    return t < 0.5f ? 16f * (float)Math.Pow(t, 5) : 1f - (float)Math.Pow(-2f * t + 2f, 5) / 2f;
                case Ease.OutElastic:
                    return (float)(Math.Pow(2, -10 * t) * Math.Sin((10 * t - 0.75) * (2 * Math.PI / 3)) + 1);
                case Ease.InOutElastic:
                {
                    double c = 2 * Math.PI / 4.5;
                    if (t < 0.5f)
                    {
                        return (float)(-(Math.Pow(2, 20 * t - 10) * Math.Sin((20 * t - 11.125) * c)) / 2);
                    }
                    return (float)(Math.Pow(2, -20 * t + 10) * Math.Sin((20 * t - 11.125) * c) / 2 + 1);
                }
                case Ease.InBack:
                    return (BackOvershoot + 1f) * t * t * t - BackOvershoot * t * t;
                case Ease.OutBack:
                {
                    float u = t - 1f;
                    return 1f + (BackOvershoot + 1f) * u * u * u + BackOvershoot * u * u;
                }
                default:
                    return t;
            }
        }
    }
}
