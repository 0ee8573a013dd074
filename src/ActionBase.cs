namespace President
{
    using System;
    using President.Models;

    /// <summary>
    /// The part of an action that does not depend on the context type: its hash and the enums
    /// that callers switch on.
    /// </summary>
    public abstract class ActionBase
    {
        protected static Logger logger = new Logger("action");

        /// <summary>
        /// Generated once when the action is created and sent with it, so the copy that comes back
        /// from the server can be matched with the local instance.
        /// </summary>
        [SerializableField("_h", "アクションのハッシュ"), Optional]
        protected string m_actionHash = HashGenerator.defaultGenerator.Generate();

        public string hash
        {
            get { return m_actionHash; }
        }

        /// <summary>
        /// Steps of a visualization. The visualizer waits for the named phase before it asks for
        /// the next step.
        /// </summary>
        public enum Event
        {
            WaitForCompletePrepare,
            WaitForCompleteExecute,
        }

        /// <summary>
        /// Outcome of the sync. An action stays INITIALIZED until the server's answer (or the
        /// matching copy in multiplay) arrives.
        /// </summary>
        public enum Status
        {
            INITIALIZED,
            SUCCEEDED,
            FAILED,
        }
    }
}
