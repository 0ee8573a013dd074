using System;

namespace President.Grid
{
    /// <summary>
    /// One queued event of any type, for EventQueue.
    /// </summary>
    public class EventHolder
    {
        object m_event;

        EventHolder(object evt)
        {
            m_event = evt;
        }

        public static EventHolder Create<T>(T evt)
        {
            return new EventHolder(evt);
        }

        /// <summary>
        /// The event when it is a T, otherwise null.
        /// </summary>
        public T GetEvent<T>() where T : class
        {
            return m_event as T;
        }

        /// <summary>
        /// True when the event is a T that func accepts.
        /// </summary>
        public bool Match<T>(Func<T, bool> func)
        {
            return m_event is T && func((T)m_event);
        }
    }
}
