namespace President
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Lifecycle of an action run against a context of type T: Prepare, Execute and Finish, each
    /// calling its Impl; Sync hands the action to the server and SuccessSync/FailSync receive the
    /// answer.
    /// </summary>
    public abstract class ActionBase<T> : ActionBase
    {
        /// <summary>
        /// The executor that started this action. Set by Executor.StartAction.
        /// </summary>
        protected internal Executor<T> m_executor;

        T m_executingContext;

        Status m_state = Status.INITIALIZED;

        /// <summary>
        /// Raised once Finish has run (see NotifyFinish).
        /// </summary>
        public event Action<ActionBase<T>> OnComplete;

        /// <summary>
        /// Raised when the server's answer to the sync arrives, whether it succeeded or failed.
        /// </summary>
        public event Action<ActionBase<T>> OnCompleteSync;

        protected ActionBase()
        {
            createdAt = DateTime.Now;
        }

        /// <summary>
        /// The user on whose behalf the action runs (the session's user when it was started).
        /// </summary>
        public T self { get; set; }

        public virtual T executingContext
        {
            get { return m_executingContext; }
            set { m_executingContext = value; }
        }

        /// <summary>
        /// Local clock time of creation; used for the pending timeout in multiplay.
        /// </summary>
        public DateTime createdAt { get; private set; }

        /// <summary>
        /// True when the action came from another client or the server rather than from this one.
        /// </summary>
        public bool isRemoteAction { get; set; }

        public bool prepared { get; protected set; }

        public bool executed { get; protected set; }

        public bool finished { get; protected set; }

        public bool failed { get; protected set; }

        public Status state
        {
            get { return m_state; }
        }

        /// <summary>
        /// The compatibility version the action needs, from its Version attribute; 0 without one.
        /// </summary>
        public int requiredVersion
        {
            get
            {
                var attr = GetType().GetAttribute<VersionAttribute>();
                return attr != null ? attr.number : 0;
            }
        }

        public virtual bool Prepare(T context)
        {
            var ret = PrepareImpl(context);
            prepared = true;
            return ret;
        }

        public virtual bool PrepareImpl(T context)
        {
            return true;
        }

        public virtual bool Execute(T context)
        {
            var ret = ExecuteImpl(context);
            executed = true;
            return ret;
        }

        public virtual bool ExecuteImpl(T context)
        {
            return true;
        }

        public virtual bool Finish(T context)
        {
            finished = true;
            var ret = FinishImpl(context);
            NotifyFinish();
            return ret;
        }

        public virtual bool FinishImpl(T context)
        {
            return true;
        }

        /// <summary>
        /// Sends the action; the answer comes back through SuccessSync or FailSync.
        /// </summary>
        public void Sync(T context)
        {
            SyncImpl(context);
        }

        public abstract void SyncImpl(T context);

        /// <summary>
        /// Marks the action as confirmed.
        /// </summary>
        public virtual void Success()
        {
            m_state = Status.SUCCEEDED;
        }

        /// <summary>
        /// The server accepted the sync.
        /// </summary>
        public virtual void SuccessSync()
        {
            Success();
            NotifyCompleteSync();
        }

        /// <summary>
        /// The sync was refused or could not be made. FinishImpl sees failed and undoes what
        /// Prepare did.
        /// </summary>
        public virtual void FailSync()
        {
            failed = true;
            m_state = Status.FAILED;
            NotifyCompleteSync();
        }

        /// <summary>
        /// What the visualizer shows while the action runs; nothing by default.
        /// </summary>
        public virtual IEnumerable<Event> Visualize(T context)
        {
            yield break;
        }

        protected void NotifyFinish()
        {
            var handler = OnComplete;
            if (handler != null)
            {
                handler(this);
            }
        }

        void NotifyCompleteSync()
        {
            var handler = OnCompleteSync;
            if (handler != null)
            {
                handler(this);
            }
        }
    }
}
