using System.Collections.Generic;
using Garvibex;
using UnityEngine;

namespace PelviRio
{
    /// <summary>
    /// A list of timed events that its owner drives: the owner calls Update() once a frame,
    /// and each event fires once its delay has passed.
    /// </summary>
    public class Timer
    {
        private List<TimerEvent> m_Events = new List<TimerEvent>();

        public void Update()
        {
            if (m_Events.Count == 0)
            {
                return;
            }

            // One frame's delta comes off every event, so an event with a delay of zero or less
            // fires on the first Update.
            float deltaTime = Time.deltaTime;
            // Events fired here may add or remove events, so walk a copy.
            List<TimerEvent> events = new List<TimerEvent>(m_Events);
            for (int i = 0; i < events.Count; i++)
            {
                TimerEvent timerEvent = events[i];
                // An event removed by an earlier callback in this same pass is skipped, even
                // though the copy still holds it.
                if (!m_Events.Contains(timerEvent))
                {
                    continue;
                }
                if (timerEvent.Tick(deltaTime))
                {
                    // Removed before firing, so each event fires once. An event added by a
                    // callback is not in the copy and first ticks next frame.
                    m_Events.Remove(timerEvent);
                    timerEvent.Fire();
                }
            }
        }

        public void AddTimerEvent(TimerEvent timerEvent)
        {
            // Null is ignored.
            if (timerEvent != null)
            {
                m_Events.Add(timerEvent);
            }
        }

        public void AddTimerEvent(float delay, TimerCallback callback)
        {
            AddTimerEvent(new TimerEvent(delay, callback));
        }

        /// <summary>
        /// Removes the events added with this callback.
        /// </summary>
        public void RemoveTimerEvent(TimerCallback callback)
        {
            m_Events.RemoveAll(e => e.Callback == callback);
        }

        public void RemoveAllTimerEvent()
        {
            m_Events.Clear();
        }
    }
}
