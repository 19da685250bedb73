// Stand-in for DOTween: the shake of DOShakePosition. The transform's local position jumps to `vibrato` random
// offsets in x and y, within `strength` and fading out over the shake, and ends where it started.
using System;
using UnityEngine;

namespace DG.Tweening
{
    internal class ShakeTweener : Tweener
    {
        private readonly Transform m_Transform;
        private readonly float m_Strength;
        private readonly int m_Vibrato;
        private Vector3 m_Start;
        private Vector3 m_Offset;
        private int m_Shake = -1;

        internal ShakeTweener(Transform transform, float duration, float strength, int vibrato) : base(transform, duration)
        {
            m_Transform = transform;
            m_Strength = strength;
            m_Vibrato = Math.Max(1, vibrato);
            m_Ease = Ease.Linear;
        }

        internal override float Distance()
        {
            return 0f;
        }

        internal override void Startup()
        {
            if (!IsTargetGone)
            {
                m_Start = m_Transform.localPosition;
            }
        }

        internal override void Apply(int loop, float time, float loopDuration, bool final)
        {
            if (IsTargetGone)
            {
                return;
            }
            float progress = final ? 1f : Progress(0, time, loopDuration, false);
            if (progress >= 1f)
            {
                m_Transform.localPosition = m_Start;
                return;
            }
            int shake = (int)(progress * m_Vibrato);
            if (shake != m_Shake)
            {
                m_Shake = shake;
                // There is no randomness setting here, so each new direction is drawn freely.
                // DOTween instead turns each shake from the last one by at most its randomness
                // angle, which defaults to 90.
                Vector3 direction = new Vector3(UnityEngine.Random.Range(-1f, 1f), UnityEngine.Random.Range(-1f, 1f), 0f);
                float length = direction.magnitude;
                m_Offset = length > 0f ? direction * (m_Strength * (1f - progress) / length) : Vector3.zero;
            }
            m_Transform.localPosition = m_Start + m_Offset;
        }
    }
}
