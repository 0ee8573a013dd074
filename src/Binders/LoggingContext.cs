using System;
using System.Collections.Generic;

namespace President.Binders
{
    /// <summary>
    /// Marks the object whose work runs inside a using block (a binder refreshing, waking...), so
    /// that what is reported meanwhile can name it. Blocks nest; current is the innermost one.
    /// </summary>
    public sealed class LoggingContext : IDisposable
    {
        [ThreadStatic]
        private static Stack<UnityEngine.Object> s_contexts;

        private bool m_disposed;

        public LoggingContext(UnityEngine.Object context)
        {
            if (s_contexts == null)
            {
                s_contexts = new Stack<UnityEngine.Object>();
            }
            s_contexts.Push(context);
        }

        /// <summary>
        /// The object of the innermost open context, or null outside any.
        /// </summary>
        public static UnityEngine.Object current
        {
            get { return s_contexts != null && s_contexts.Count > 0 ? s_contexts.Peek() : null; }
        }

        public void Dispose()
        {
            if (m_disposed)
            {
                return;
            }
            m_disposed = true;
            s_contexts.Pop();
        }
    }
}
