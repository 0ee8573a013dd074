/*
 * Handles an error action for the session's current user by choosing, from its numeric status,
 * whether to carry on, roll back multiplayer resources or abort. ExecuteImpl reads only status;
 * message, file and line appear only in ToString.
 */
namespace President
{
    using System;
    using President.Models;
    using President.Networking;

    [PresidentAction(ActionType.Error)]
    [MultiPlayAction(false)]
    public class ErrorAction : PresidentAction
    {
        /// <summary>
        /// Because this type is private, code outside ErrorAction can catch it only as a plain
        /// Exception.
        /// </summary>
        private class CriticalErrorException : Exception { }

        public enum ERRORSTATUS
        {
            IGNORE = 1,
            REVERT = 2,
            CRITICAL = 3
        }

        [SerializableField("status")]
        protected int status;

        [SerializableField("message"), Optional]
        protected string message;

        [SerializableField("file"), Optional]
        protected string file;

        [SerializableField("line"), Optional]
        protected int line;

        public ErrorAction()
        {
        }

        public override string ToString()
        {
            return string.Format("{0}, {1}, {2}, {3}", base.ToString(), message, file, line);
        }

        public override bool ExecuteImpl(UserModel context)
        {
            // An error aimed at any user other than the session's current user counts as handled
            // and has no effect.
            if (context != currentSession.user)
            {
                return true;
            }

            // 処理をスキップする機能なので，
            // message という情報ではなく status という情報を見る！
            switch (status)
            {
                case (int) ERRORSTATUS.IGNORE:
                    return true;
                case (int) ERRORSTATUS.REVERT:
                    // In a multiplayer session the resources recorded under this action's hash are
                    // rolled back; outside one nothing is reverted and the action still succeeds.
                    if (currentSession.isMulti)
                    {
                        var executor = currentSession.executor as MultiPlayExecutor;
                        if (executor == null)
                            return false;

                        executor.RollbackResources(hash);
                    }
                    return true;
                case (int) ERRORSTATUS.CRITICAL:
                    throw new CriticalErrorException();
                // Any other value, including an unset status of 0, makes execution fail.
                default:
                    return false;
            }
        }
    }
}
