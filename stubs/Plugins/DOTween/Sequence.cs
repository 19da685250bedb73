// Stand-in for DOTween: Sequence, a tween that plays its parts in time order. Append puts a part after everything
// so far, Join at the same time as the last part added, Insert at a given time; intervals and callbacks take their
// place the same way. A part is started (takes its start values) when the sequence's time reaches it.
// A sequence plays once (the game sets no loops on one). As in DOTween, a speed-based tween is not allowed inside a
// sequence: its speed is taken as its duration.
using System.Collections.Generic;

namespace DG.Tweening
{
    public sealed class Sequence : Tween
    {
        private enum StepKind
        {
            Append,
            Join,
            Insert,
            AppendInterval,
            PrependInterval,
            AppendCallback,
        }

        private class Step
        {
            public StepKind Kind;
            public Tween Tween;
            public TweenCallback Callback;
            public float Time;
            // For a callback: whether it has run.
            public bool Fired;
        }

        // A part placed on the sequence's time line.
        private class Part
        {
            public float Position;
            public Tween Tween;
            public Step Callback;
        }

        private readonly List<Step> m_Steps = new List<Step>();
        private List<Part> m_Parts;
        private float m_Length;

        internal Sequence()
        {
        }

        public Sequence Append(Tween t)
        {
            return AddStep(StepKind.Append, t, null, 0f);
        }

        public Sequence Join(Tween t)
        {
            return AddStep(StepKind.Join, t, null, 0f);
        }

        public Sequence Insert(float atPosition, Tween t)
        {
            return AddStep(StepKind.Insert, t, null, atPosition);
        }

        public Sequence AppendInterval(float interval)
        {
            return AddStep(StepKind.AppendInterval, null, null, interval);
        }

        public Sequence PrependInterval(float interval)
        {
            return AddStep(StepKind.PrependInterval, null, null, interval);
        }

        public Sequence AppendCallback(TweenCallback callback)
        {
            return AddStep(StepKind.AppendCallback, null, callback, 0f);
        }

        private Sequence AddStep(StepKind kind, Tween t, TweenCallback callback, float time)
        {
            if (t != null)
            {
                if (t.m_Killed || t.m_Parent != null || t == this)
                {
                    return this;
                }
                // The part now runs on the sequence's clock, not on its own.
                t.m_Parent = this;
                Tweener tweener = t as Tweener;
                if (tweener != null)
                {
                    tweener.m_SpeedBased = false;
                }
            }
            m_Steps.Add(new Step { Kind = kind, Tween = t, Callback = callback, Time = time });
            m_Parts = null;
            return this;
        }

        internal override float LoopDuration()
        {
            Layout();
            return m_Length;
        }

        internal override void Startup()
        {
            Layout();
        }

        // Places the steps on the time line. Until the sequence starts it is worked out afresh each time, so that
        // delays set on parts after they were added still count.
        private void Layout()
        {
            if (m_Parts != null && m_Started)
            {
                return;
            }
            List<Part> parts = new List<Part>();
            float end = 0f;
            float last = 0f;
            foreach (Step step in m_Steps)
            {
                switch (step.Kind)
                {
                    case StepKind.Append:
                        last = end;
                        end = System.Math.Max(end, last + step.Tween.Span());
                        parts.Add(new Part { Position = last, Tween = step.Tween });
                        break;
                    case StepKind.Join:
                        end = System.Math.Max(end, last + step.Tween.Span());
                        parts.Add(new Part { Position = last, Tween = step.Tween });
                        break;
                    case StepKind.Insert:
                        last = step.Time;
                        end = System.Math.Max(end, last + step.Tween.Span());
                        parts.Add(new Part { Position = last, Tween = step.Tween });
                        break;
                    case StepKind.AppendInterval:
                        last = end;
                        end += step.Time;
                        break;
                    case StepKind.PrependInterval:
                        foreach (Part part in parts)
                        {
                            part.Position += step.Time;
                        }
                        last += step.Time;
                        end += step.Time;
                        break;
                    case StepKind.AppendCallback:
                        last = end;
                        parts.Add(new Part { Position = last, Callback = step });
                        break;
                }
            }
            // Stable sort: parts at the same time keep the order they were added in.
            m_Parts = new List<Part>();
            foreach (Part part in parts)
            {
                int index = m_Parts.Count;
                while (index > 0 && m_Parts[index - 1].Position > part.Position)
                {
                    index--;
                }
                m_Parts.Insert(index, part);
            }
            m_Length = end;
        }

        internal override void Apply(int loop, float time, float loopDuration, bool final)
        {
            Layout();
            foreach (Part part in m_Parts)
            {
                if (!final && time < part.Position)
                {
                    continue;
                }
                if (part.Callback != null)
                {
                    if (!part.Callback.Fired)
                    {
                        part.Callback.Fired = true;
                        Fire(part.Callback.Callback);
                    }
                }
                else if (final)
                {
                    part.Tween.ForceComplete();
                }
                else
                {
                    part.Tween.Goto(time - part.Position);
                }
            }
        }
    }
}
