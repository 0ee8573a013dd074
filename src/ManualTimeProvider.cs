/*
 * Provides a time provider whose time is set by hand and which always reports itself valid.
 * Authorized times are not stored here; they are passed on to the parent provider when one exists.
 */
using UnityEngine;
using System;

namespace President
{
    public class ManualTimeProvider : ITimeProvider
    {
        private DateTime m_time;
        ITimeProvider m_parent;
        public ManualTimeProvider(DateTime t, ITimeProvider parent)
        {
            m_time = t;
            m_parent = parent;
        }
        public DateTime GetTime()
        {
            return m_time;
        }
        public bool isValid { get { return true; } }
        public void SetTime(DateTime t)
        {
            m_time = t;
        }
        /// <summary>
        /// Acts exactly like SetAuthorizedTime, forwarding the time to the parent.
        /// </summary>
        public void ForceSetAuthorizedTime(DateTime time)
        {
            this.SetAuthorizedTime(time);
        }
        public void SetAuthorizedTime(DateTime time)
        {
            // Without a parent the authorized time is dropped.
            if (m_parent != null)
            {
                m_parent.SetAuthorizedTime(time);
            }
        }
    }
}
