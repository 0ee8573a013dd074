namespace President
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// Runs actions against a context. Subclasses decide in ExecuteImpl how far an action runs
    /// locally and when it is synced; this base keeps the events, the error capture of Do and the
    /// list of actions not yet finished.
    /// </summary>
    public class Executor<T>
    {
        protected static Logger logger = new Logger("executor");

        /// <summary>
        /// Raised when an action starts running here (StartAction).
        /// </summary>
        public event Action<ActionBase<T>, T> OnStart = delegate { };

        /// <summary>
        /// Raised right before an action's Execute: the action, its context, whether it is part
        /// of a combined action, and whether it runs ahead of the server's confirmation.
        /// </summary>
        public event Action<ActionBase<T>, T, bool, bool> OnExecute = delegate { };

        /// <summary>
        /// Actions handed to Execute that have not finished yet.
        /// </summary>
        List<ActionBase<T>> m_runningActions = new List<ActionBase<T>>();

        public void Execute(T context, ActionBase<T> action)
        {
            m_runningActions.Add(action);
            action.OnComplete += x => m_runningActions.Remove(x);

            ExecuteImpl(context, action);
        }

        /// <summary>
        /// Runs the whole action locally: Prepare, Execute, Success and Finish.
        /// </summary>
        protected virtual void ExecuteImpl(T context, ActionBase<T> action)
        {
            action.executingContext = context;
            StartAction(action, context);

            action.Prepare(context);
            ExecuteAction(action, context, false);
            action.Execute(context);
            action.Success();
            action.Finish(context);
        }

        protected void StartAction(ActionBase<T> action, T context)
        {
            action.m_executor = this;
            OnStart(action, context);
        }

        protected void ExecuteAction(ActionBase<T> action, T context, bool combined, bool speculative = false)
        {
            OnExecute(action, context, combined, speculative);
        }

        /// <summary>
        /// Runs one phase and returns what went wrong: null when it returned true, an
        /// ActionFailedException when it returned false, or the exception it threw.
        /// </summary>
        protected Exception Do(Func<bool> phase)
        {
            try
            {
                if (!phase())
                {
                    return new ActionFailedException();
                }
                return null;
            }
            catch (Exception e)
            {
                return e;
            }
        }

        /// <summary>
        /// Whether actions should take locks on the models they touch.
        /// </summary>
        public virtual bool ShouldLock()
        {
            return false;
        }

        /// <summary>
        /// Told when the sender packs several actions into one combined action.
        /// </summary>
        public virtual void ReportCombined(ActionBase action)
        {
        }

        public void OnTick()
        {
            OnTickImpl();
        }

        protected virtual void OnTickImpl()
        {
        }

        /// <summary>
        /// Waits until every action started before the call has finished.
        /// </summary>
        public IEnumerator WaitForActionsComplete()
        {
            var actions = m_runningActions.ToList();
            while (actions.Any(x => !x.finished))
            {
                yield return null;
            }
        }
    }
}
