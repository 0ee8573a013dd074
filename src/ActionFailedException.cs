namespace President
{
    using System;

    /// <summary>
    /// A phase of an action returned false. Executors treat it as an expected outcome, not as an
    /// error to report.
    /// </summary>
    public class ActionFailedException : Exception
    {
        public ActionFailedException()
            : base("action failed")
        {
        }
    }
}
