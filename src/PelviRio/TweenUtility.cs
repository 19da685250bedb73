using DG.Tweening;
using UnityEngine;

namespace PelviRio
{
    /// <summary>
    /// Small DOTween helpers shared by the panels and the board.
    /// </summary>
    public static class TweenUtility
    {
        private const int BEZIER_POINT_COUNT = 10;
        private const float BEZIER_BEND = 0.3f;
        private const float SHOW_ICON_TIME = 0.3f;

        /// <summary>
        /// Moves target through the world positions of the path transforms in duration seconds, easing in,
        /// then calls callback. With no path it only waits for the duration.
        /// </summary>
        public static void DoEaseMove(Transform target, Transform[] path, float duration, Callback callback)
        {
            Tween tween;
            if (target != null && path != null && path.Length > 0)
            {
                Vector3[] points = new Vector3[path.Length];
                for (int i = 0; i < path.Length; i++)
                {
                    // A null path entry stands at the target's position as it is when the path is
                    // built.
                    points[i] = path[i] != null ? path[i].position : target.position;
                }
                // InCubic starts slow and speeds up toward the last point.
                tween = target.DOPath(points, duration, PathType.CatmullRom, PathMode.Full3D).SetEase(Ease.InCubic);
            }
            else
            {
                // With no path or target the callback still comes after the duration, so callers
                // wait the same way either way.
                tween = DOTween.Sequence().AppendInterval(duration);
            }
            tween.OnComplete(() =>
            {
                if (callback != null)
                {
                    callback();
                }
            });
        }

        /// <summary>
        /// Points along a quadratic Bezier curve from from to to (from itself excluded, to included), for DOPath.
        /// The curve bends sideways by a third of the distance: upward if bendUp, else downward.
        /// </summary>
        public static Vector3[] GetBezierMovePath(Vector3 from, Vector3 to, bool bendUp)
        {
            Vector3 offset = to - from;
            // offset turned 90° in the XY plane, same length; z is ignored. Example: from (0,0) to
            // (10,0) gives side (0,10) and control (5,3).
            Vector3 side = new Vector3(-offset.y, offset.x, 0f);
            // When side.y is 0, as in a straight up or down move, nothing flips, so an upward move
            // bends toward -x.
            if ((bendUp && side.y < 0f) || (!bendUp && side.y > 0f))
            {
                side = -side;
            }
            Vector3 control = (from + to) * 0.5f + side * BEZIER_BEND;

            Vector3[] points = new Vector3[BEZIER_POINT_COUNT];
            for (int i = 0; i < BEZIER_POINT_COUNT; i++)
            {
                // t runs 0.1 to 1.0, so from is skipped and the last point is exactly to.
                float t = (i + 1) / (float)BEZIER_POINT_COUNT;
                float u = 1f - t;
                points[i] = from * (u * u) + control * (2f * u * t) + to * (t * t);
            }
            return points;
        }

        /// <summary>
        /// Pops an icon in: it grows from nothing to its full size.
        /// </summary>
        public static void ShowIcon(Transform icon)
        {
            if (icon == null)
            {
                return;
            }
            // Stops a pop still running so it does not fight the new one from zero.
            icon.DOKill();
            icon.localScale = Vector3.zero;
            icon.DOScale(Vector3.one, SHOW_ICON_TIME).SetEase(Ease.OutBack);
        }
    }
}
