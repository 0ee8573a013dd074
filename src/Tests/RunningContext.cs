/*
 * Runs test actions and coroutines on a host MonoBehaviour, catching their exceptions and storing
 * them instead of letting them propagate. Once an exception is stored, CheckAndRun starts no
 * further coroutines.
 */
using UnityEngine;
using System;
using System.Collections;

namespace President.Tests
{
    class RunningContext
    {
        MonoBehaviour m_host;
        Exception m_exception;

        public RunningContext(MonoBehaviour host)
        {
            m_host = host;
        }

        public Exception exception { get { return m_exception; } }

        public bool isFailed { get { return m_exception != null; } }

        public YieldInstruction CheckAndRunAction(Action f)
        {
            try
            {
                f();
            }
            catch (Exception e)
            {
                m_exception = e;
            }
            // Returning null lets callers yield this, which in Unity resumes on the next frame.
            return null;
        }

        public YieldInstruction CheckAndRun(Func<IEnumerator> f)
        {
            if (!isFailed)
            {
                // The returned Coroutine lets the caller yield until the wrapped iterator finishes
                // or throws.
                return m_host.StartCoroutine(_CheckAndRun(f));
            }
            return null;
        }

        public IEnumerator _CheckAndRun(Func<IEnumerator> f)
        {
            IEnumerator e = null;
            try
            {
                e = f();
            }
            catch (Exception ex)
            {
                m_exception = ex;
                yield break;
            }

            // This passes along e.Current before the first MoveNext, adding one yield before the
            // wrapped body starts.
            yield return e.Current;
            while (true)
            {
                // C# forbids yield return inside a try block that has a catch, so only MoveNext is
                // guarded. The yield below stays outside, and nested yield instructions still
                // reach Unity.
                try
                {
                    var cont = e.MoveNext();
                    if (!cont)
                    {
                        break;
                    }
                }
                catch (Exception ex)
                {
                    m_exception = ex;
                    break;
                }

                yield return e.Current;
            }
        }
    }
}
