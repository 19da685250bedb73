using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace PelviRio
{
    /// <summary>
    /// Runs a callback after a delay in seconds or after a number of frames, on the engine's frame loop.
    /// Each timer is a coroutine: on this component, or on an owner, so that it ends with the owner.
    /// A timer fires only while its id is live; Stop and StopALL take ids out.
    /// </summary>
    public class UnityTimer : Singleton<UnityTimer>
    {
        private int m_NextId = 0;

        private HashSet<int> m_LiveTimers = new HashSet<int>();

        /// <summary>
        /// Calls callback after delay seconds on the owner's coroutines (nothing happens if the owner is destroyed first).
        /// </summary>
        public static void Start(MonoBehaviour owner, float delay, Callback callback)
        {
            Instance.StartTimer(owner, delay, callback);
        }

        public void StartTimer(float delay, Callback callback)
        {
            // The id is not kept, so only StopALL can stop this timer.
            StartTimerInPID(delay, callback);
        }

        public void StartTimer(MonoBehaviour owner, float delay, Callback callback)
        {
            if (owner == null)
            {
                GameDebug.LogWarning("UnityTimer: the owner of the timer is null.");
                return;
            }
            int id = NewTimerId();
            owner.StartCoroutine(WaitForTime(id, delay, callback));
        }

        /// <summary>
        /// Calls callback after delay seconds and returns the timer's id for Stop.
        /// </summary>
        public int StartTimerInPID(float delay, Callback callback)
        {
            int id = NewTimerId();
            StartCoroutine(WaitForTime(id, delay, callback));
            return id;
        }

        /// <summary>
        /// Calls callback after the given number of frames.
        /// </summary>
        public void WaitForFrame(int frames, Callback callback)
        {
            int id = NewTimerId();
            StartCoroutine(WaitForFrames(id, frames, callback));
        }

        /// <summary>
        /// This only takes the id out. The coroutine still runs to its end, then does not call
        /// back.
        /// </summary>
        public void Stop(int id)
        {
            m_LiveTimers.Remove(id);
        }

        public void StopALL()
        {
            m_LiveTimers.Clear();
            // This stops only the coroutines on this component. Timers started on an owner keep
            // waiting, but they no longer fire because their ids are gone.
            StopAllCoroutines();
        }

        private int NewTimerId()
        {
            m_NextId++;
            m_LiveTimers.Add(m_NextId);
            return m_NextId;
        }

        private IEnumerator WaitForTime(int id, float delay, Callback callback)
        {
            yield return new WaitForSeconds(delay);
            Fire(id, callback);
        }

        private IEnumerator WaitForFrames(int id, int frames, Callback callback)
        {
            // With frames at 0 or less, the callback runs inside WaitForFrame, before that method
            // returns.
            for (int i = 0; i < frames; i++)
            {
                yield return null;
            }
            Fire(id, callback);
        }

        private void Fire(int id, Callback callback)
        {
            // Remove makes each timer fire at most once, and never after Stop or StopALL.
            if (m_LiveTimers.Remove(id) && callback != null)
            {
                callback();
            }
        }
    }
}
