// Stand-in for DOTween: the shortcut tweens on engine components (DOMove, DOScale, DOFade, DOPath, ...) and DOKill.
// Each returns a Tweener already playing; its start value is read when its delay is over.
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration)
        {
            return Vector3Tween(target, () => target.position, v => target.position = v, endValue, duration);
        }

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration)
        {
            return Vector3Tween(target, () => target.localPosition, v => target.localPosition = v, endValue, duration);
        }

        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration)
        {
            return FloatTween(target, () => target.localPosition.x, x =>
            {
                Vector3 position = target.localPosition;
                position.x = x;
                target.localPosition = position;
            }, endValue, duration);
        }

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration)
        {
            return FloatTween(target, () => target.localPosition.y, y =>
            {
                Vector3 position = target.localPosition;
                position.y = y;
                target.localPosition = position;
            }, endValue, duration);
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return Vector3Tween(target, () => target.localScale, v => target.localScale = v, endValue, duration);
        }

        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return target.DOScale(new Vector3(endValue, endValue, endValue), duration);
        }

        // Turns to the given euler angles; RotateMode.Fast takes the shortest way on each axis.
        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            // The mode argument is never read: every RotateMode turns the shortest way on each
            // axis through ShortestAngles. In DOTween, FastBeyond360 can spin past 360° and
            // WorldAxisAdd/LocalAxisAdd add the given rotation to the current one.
            ValueTweener<Vector3> tweener = new ValueTweener<Vector3>(target, () => target.eulerAngles,
                v => target.eulerAngles = v, endValue, duration, ValueKinds.Vector3);
            tweener.m_AdjustEnd = ShortestAngles;
            return DOTween.Register(tweener);
        }

        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration)
        {
            ValueTweener<Vector3> tweener = new ValueTweener<Vector3>(target, () => target.localEulerAngles,
                v => target.localEulerAngles = v, endValue, duration, ValueKinds.Vector3);
            tweener.m_AdjustEnd = ShortestAngles;
            return DOTween.Register(tweener);
        }

        public static Tweener DOPath(this Transform target, Vector3[] path, float duration, PathType pathType, PathMode pathMode,
            int resolution = 10)
        {
            return DOTween.Register(new PathTweener(target, path, duration, pathType, pathMode, resolution, false));
        }

        public static Tweener DOLocalPath(this Transform target, Vector3[] path, float duration, PathType pathType,
            PathMode pathMode, int resolution = 10)
        {
            return DOTween.Register(new PathTweener(target, path, duration, pathType, pathMode, resolution, true));
        }

        public static Tweener DOShakePosition(this Transform target, float duration, float strength, int vibrato)
        {
            return DOTween.Register(new ShakeTweener(target, duration, strength, vibrato));
        }

        public static Tweener DOAnchorPos(this RectTransform target, Vector2 endValue, float duration)
        {
            return DOTween.Register(new ValueTweener<Vector2>(target, () => target.anchoredPosition,
                v => target.anchoredPosition = v, endValue, duration, ValueKinds.Vector2));
        }

        public static Tweener DOAnchorPosX(this RectTransform target, float endValue, float duration)
        {
            return FloatTween(target, () => target.anchoredPosition.x, x =>
            {
                Vector2 position = target.anchoredPosition;
                position.x = x;
                target.anchoredPosition = position;
            }, endValue, duration);
        }

        // Image, Text and the game's own graphics.
        public static Tweener DOFade(this Graphic target, float endValue, float duration)
        {
            return FloatTween(target, () => target.color.a, a =>
            {
                Color color = target.color;
                color.a = a;
                target.color = color;
            }, endValue, duration);
        }

        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration)
        {
            return FloatTween(target, () => target.alpha, a => target.alpha = a, endValue, duration);
        }

        public static Tweener DOColor(this Graphic target, Color endValue, float duration)
        {
            return DOTween.Register(new ValueTweener<Color>(target, () => target.color, c => target.color = c, endValue,
                duration, ValueKinds.Color));
        }

        // Kills the tweens made on this component (not the parts of sequences); with complete they first jump to
        // their end and fire OnComplete.
        public static int DOKill(this Component target, bool complete = false)
        {
            return DOTween.Kill(target, complete);
        }

        private static Tweener FloatTween(Component target, DOGetter<float> getter, DOSetter<float> setter, float endValue,
            float duration)
        {
            return DOTween.Register(new ValueTweener<float>(target, getter, setter, endValue, duration, ValueKinds.Float));
        }

        private static Tweener Vector3Tween(Component target, DOGetter<Vector3> getter, DOSetter<Vector3> setter,
            Vector3 endValue, float duration)
        {
            return DOTween.Register(new ValueTweener<Vector3>(target, getter, setter, endValue, duration, ValueKinds.Vector3));
        }

        private static Vector3 ShortestAngles(Vector3 start, Vector3 end)
        {
            return new Vector3(start.x + ShortestDelta(start.x, end.x), start.y + ShortestDelta(start.y, end.y),
                start.z + ShortestDelta(start.z, end.z));
        }

        private static float ShortestDelta(float from, float to)
        {
            float delta = (to - from) % 360f;
            if (delta > 180f)
            {
                delta -= 360f;
            }
            else if (delta < -180f)
            {
                delta += 360f;
            }
            return delta;
        }
    }
}
