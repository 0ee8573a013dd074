using System;
using System.Collections;
using UnityEngine;

namespace President
{
    public class RetryController
    {
        const float maxDelay = 100;

        int m_lastDuration;
        int m_duration;
        int m_maxCount;
        int m_count;

        DateTime m_lastTried;

        /// <summary>
        /// interval is the first delay in seconds, and count is the number of retries before
        /// failed.
        /// </summary>
        public RetryController(int interval = 3, int count = 30)
        {
            m_duration = interval;
            m_count = count;
            m_maxCount = count;
        }

        public int count { get { return m_maxCount - m_count; } }
        /// <summary>
        /// Becomes true after count + 1 calls to Retry, and from then on isReadyForTry is always
        /// true.
        /// </summary>
        public bool failed { get { return m_count < 0; } }
        public bool isReadyForTry
        {
            get
            {
                if (failed) return true;
                // The delay is capped at 100 seconds.
                return m_lastTried.AddSeconds((int)Mathf.Min(m_duration, maxDelay)) < DateTime.Now;
            }
        }

        public IEnumerator RetryAndWait()
        {
            Retry();
            while (!isReadyForTry)
            {
                yield return 0;
            }
        }

        /// <summary>
        /// True while a retry is left: after count calls to OnTry (or Retry) it is false.
        /// </summary>
        public bool ShouldRetry()
        {
            return m_count > 0;
        }

        /// <summary>
        /// Counts a retry as Retry does, for a caller that does its own waiting.
        /// </summary>
        public void OnTry()
        {
            Retry();
        }

        public void Retry()
        {
            // Each delay is the sum of the previous two. From 3 the waits run 3, 6, 9, 15, 24, 39,
            // 63, then 100 capped.
            m_count--;
            var tmp = m_lastDuration;
            m_lastDuration = m_duration;
            m_duration += tmp;
            m_lastTried = DateTime.Now;
        }
    }
}
