/*
 * Holds one pending callback and its countdown for Timer. Each frame, Timer calls Tick with the
 * frame's time, and once Tick returns true it removes the event and calls Fire. The generic
 * subclasses are built through the protected constructor, keep their own typed callback and
 * arguments, and override Fire to pass those arguments.
 */
using Garvibex;

namespace PelviRio
{
    /// <summary>
    /// A callback that a Timer calls once its delay (in seconds) has run out.
    /// m_Delay counts down the seconds left.
    /// The generic forms carry the arguments that the callback is called with.
    /// </summary>
    public class TimerEvent
    {
        private float m_Delay;

        private TimerCallback m_Callback;

        public TimerEvent(float delay, TimerCallback callback)
        {
            m_Delay = delay;
            m_Callback = callback;
        }

        /// <summary>
        /// Leaves the base callback null. For the generic forms this means Callback gives null and
        /// the base Fire would do nothing, so their Fire override calls their typed callback
        /// instead.
        /// </summary>
        protected TimerEvent(float delay)
        {
            m_Delay = delay;
        }

        /// <summary>
        /// Timer.RemoveTimerEvent matches events by comparing this value with its argument. Events
        /// of the generic forms hold null here, so passing a callback does not match them.
        /// </summary>
        internal TimerCallback Callback
        {
            get
            {
                return m_Callback;
            }
        }

        /// <summary>
        /// Takes the frame's time off the delay; true once the delay has run out.
        /// </summary>
        internal bool Tick(float deltaTime)
        {
            // Overshoot is not carried over. For example, a 0.5 s delay ticked at 0.2 s a frame
            // goes 0.3, then 0.1, then -0.1, and fires on the third tick. A delay of zero or less
            // fires on the first tick.
            m_Delay -= deltaTime;
            return m_Delay <= 0f;
        }

        internal virtual void Fire()
        {
            if (m_Callback != null)
            {
                m_Callback();
            }
        }
    }

    public class TimerEvent<T> : TimerEvent
    {
        private TimerCallback<T> m_Callback;
        private T m_Arg;

        public TimerEvent(float delay, TimerCallback<T> callback, T arg)
            : base(delay)
        {
            m_Callback = callback;
            m_Arg = arg;
        }

        internal override void Fire()
        {
            if (m_Callback != null)
            {
                m_Callback(m_Arg);
            }
        }
    }

    public class TimerEvent<T1, T2> : TimerEvent
    {
        private TimerCallback<T1, T2> m_Callback;
        private T1 m_Arg1;
        private T2 m_Arg2;

        public TimerEvent(float delay, TimerCallback<T1, T2> callback, T1 arg1, T2 arg2)
            : base(delay)
        {
            m_Callback = callback;
            m_Arg1 = arg1;
            m_Arg2 = arg2;
        }

        internal override void Fire()
        {
            if (m_Callback != null)
            {
                m_Callback(m_Arg1, m_Arg2);
            }
        }
    }

    public class TimerEvent<T1, T2, T3, T4> : TimerEvent
    {
        private TimerCallback<T1, T2, T3, T4> m_Callback;
        private T1 m_Arg1;
        private T2 m_Arg2;
        private T3 m_Arg3;
        private T4 m_Arg4;

        public TimerEvent(float delay, TimerCallback<T1, T2, T3, T4> callback, T1 arg1, T2 arg2, T3 arg3, T4 arg4)
            : base(delay)
        {
            m_Callback = callback;
            m_Arg1 = arg1;
            m_Arg2 = arg2;
            m_Arg3 = arg3;
            m_Arg4 = arg4;
        }

        internal override void Fire()
        {
            if (m_Callback != null)
            {
                m_Callback(m_Arg1, m_Arg2, m_Arg3, m_Arg4);
            }
        }
    }
}
