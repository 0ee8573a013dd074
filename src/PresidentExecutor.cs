/*
 * Base executor for UserModel actions that keeps the session for subclasses and raises OnError
 * through DetectError. The empty default delegate means invoking the event needs no null check.
 */
using UnityEngine;
using System;
using President.Models;

namespace President
{
    public class PresidentExecutor : Executor<UserModel>
    {
        protected Session m_session;

        public event Action<Error> OnError = delegate { };

        public PresidentExecutor(Session session)
        {
            m_session = session;
        }

        protected void DetectError(Error error)
        {
            OnError(error);
        }
    }
}
