/*
 * Runs multiplayer actions optimistically. ExecuteImpl applies an action's Prepare and Sync
 * locally, keeps it in m_pendingActions by hash and, for spending actions, stores what Prepare
 * spent. When a reply with the same hash comes back through ExecuteOnOthers, a success copies
 * marked fields onto the pending action and runs Execute and Finish, while an ErrorAction fails
 * and finishes it. Replies with no pending match are treated as remote actions and run in full. A
 * tick about once per second expires pending actions older than the configured duration, fails
 * them and gives back their spent coin and battle points.
 */
using UnityEngine;
using System.Linq;
using System;
using System.Collections.Generic;
using System.Reflection;
using President.Models;

namespace President.Networking
{
    public class MultiPlayExecutor : SinglePlayExecutor
    {
        /// <summary>
        /// Local actions awaiting a reply, keyed by hash. ExecuteImpl and ReportCombined fill it,
        /// and replies, error handling and cleanup empty it.
        /// </summary>
        protected Dictionary<string, ActionBase<UserModel>> m_pendingActions = new Dictionary<string, ActionBase<UserModel>>();
        /// <summary>
        /// Starts at DateTime.MinValue, so the first tick always runs a cleanup.
        /// </summary>
        private DateTime m_lastCleanupAt;
        /// <summary>
        /// What each pending spending action consumed in Prepare, stored as before minus after so
        /// it can be added back on failure or expiry.
        /// </summary>
        private Dictionary<string, UserResources> m_diffResources = new Dictionary<string, UserResources>();

        public event Action OnIncompatibleAction = delegate { };


        public MultiPlayExecutor(Session session) : base(session)
        {
        }

        public override bool ShouldLock()
        {
            return true;
        }

        /// <summary>
        /// Adds the stored spend back to the current user. A hash with no record, including one
        /// already rolled back or settled, changes nothing. Example: coin 100 before Prepare and 70
        /// after stores 30, and rollback raises coin by 30.
        /// </summary>
        public void RollbackResources(string hash)
        {
            if (!m_diffResources.ContainsKey(hash))
            {
                return;
            }

            UserResources diff = m_diffResources[hash];

            UserModel context = Session.current.user;
            context.coin += diff.coin;
            context.battlePoint += diff.battlePoint;

            m_diffResources.Remove(hash);
        }

        public void ExecuteOnOthers(UserModel otherUser, ActionBase<UserModel> action, bool combined = false)
        {
            ActionBase<UserModel> pendingAction = null;

            // A combined reply is unpacked. Its own pending entry is dropped, and each inner
            // action is matched and run on its own executing context with combined set.
            if (action is CombinedAction)
            {
                m_pendingActions.Remove(action.hash);
                foreach (var act in (action as CombinedAction).actions)
                {
                    ExecuteOnOthers(act.executingContext, act, true);
                }
                return;
            }

            // A reply whose hash matches a pending local action settles that action instead of
            // being run as a new one.
            if (m_pendingActions.TryGetValue(action.hash, out pendingAction))
            {
                m_pendingActions.Remove(action.hash);

                // ProcessErrorAction fails and finishes the local action. The ErrorAction itself
                // then continues down the remote path below.
                if (action is ErrorAction)
                {
                    ProcessErrorAction(pendingAction, otherUser);
                }
                else
                {
                    // Copies every instance field tagged with OverwriteFieldAttribute, public or
                    // not, from the reply onto the local action, so values carried by the reply
                    // replace the local ones.
                    var fields = pendingAction.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);

                    foreach (var field in fields)
                    {
                        if (field.GetAttribute<OverwriteFieldAttribute>() != null)
                        {
                            field.SetValue(pendingAction, field.GetValue(action));
                        }
                    }

                    pendingAction.Success();
                    // From here the local instance, already prepared, is the one that runs.
                    action = pendingAction;
                }
            }

            // Only actions not taken from the pending map get the current user as self;
            // ExecuteImpl already set it on the pending one.
            if (action != pendingAction)
            {
                action.self = Models.Session.current.user;
            }

            var error = (Exception)null;

            // Prepare is skipped for the matched local action because ExecuteImpl already ran it.
            // Each later step still runs if an earlier one threw.
            if (action == pendingAction)
            {
                ExecuteAction(action, otherUser, combined);
                error = Do(() => action.Execute(otherUser));

                if (error != null)
                {
                    TryHandleError("error in Execute: {0}", error);
                }

                error = Do(() => action.Finish(otherUser));

                if (error != null)
                {
                    TryHandleError("error in Finish: {0}", error);
                }
            }
            else
            {
                // Actions started elsewhere are flagged remote and run through all three steps
                // here.
                action.isRemoteAction = true;
                error = Do(() => action.Prepare(otherUser));

                if (error != null)
                {
                    TryHandleError("error in Prepare: {0}", error);
                }

                ExecuteAction(action, otherUser, combined);
                error = Do(() => action.Execute(otherUser));

                if (error != null)
                {
                    TryHandleError("error in Execute: {0}", error);
                }

                error = Do(() => action.Finish(otherUser));

                if (error != null)
                {
                    TryHandleError("error in Finish: {0}", error);
                }
            }

            // The action is settled either way, so any stored spend for its hash is discarded
            // rather than rolled back.
            TryRemoveDiffResources(action);
        }

        /// <summary>
        /// Marks a failed local action with FailSync and finishes it if it has not finished yet.
        /// For a combined action, each inner action is also removed from the pending map. If an
        /// inner action had not finished, it is finished through Do and its spend is rolled back.
        /// Its stored spend is discarded either way.
        /// </summary>
        private void ProcessErrorAction(ActionBase<UserModel> pendingAction, UserModel otherUser)
        {
            if (pendingAction is CombinedAction)
            {
                foreach (var act in (pendingAction as CombinedAction).actions)
                {
                    m_pendingActions.Remove(act.hash);

                    act.FailSync();

                    if (!act.finished)
                    {
                        Do(() => act.Finish(otherUser));
                        RollbackResources(act.hash);
                    }

                    TryRemoveDiffResources(act);
                }

                return;
            }

            pendingAction.FailSync();

            if (!pendingAction.finished)
            {
                var error = Do(() => pendingAction.Finish(otherUser));

                if (error != null)
                {
                    logger.Error("failed in finish: {0}", pendingAction);
                }
            }
        }

        private void TryRemoveDiffResources(ActionBase<UserModel> action)
        {
            if (m_diffResources.ContainsKey(action.hash))
            {
                m_diffResources.Remove(action.hash);
            }
        }

        /// <summary>
        /// Returns false in this class; subclasses may override it.
        /// </summary>
        protected virtual bool isAlreadyDoneAction(ActionBase<UserModel> action)
        {
            return false;
        }

        /// <summary>
        /// Compatible only when VersionContext accepts the action's requiredVersion.
        /// </summary>
        protected bool CanExecute(ActionBase<UserModel> action)
        {
            return VersionContext.IsCompatibleWith(action.requiredVersion);
        }

        protected void DetectedIncompatibleAction()
        {
            OnIncompatibleAction();
        }

        /// <summary>
        /// An ActionFailedException counts as an expected failure and is not reported. Any other
        /// exception is logged and raised as a critical client error.
        /// </summary>
        private void TryHandleError(string format, Exception ex)
        {
            if (ex is ActionFailedException)
            {
                return;
            }

            Error(format, ex);
        }

        /// <summary>
        /// Formats the message once and uses it both for the log and for the ClientError tagged
        /// ERROR_IN_MULTI_EXECUTOR.
        /// </summary>
        private void Error(string format, params object[] args)
        {
            string message = string.Format(format, args);

            logger.Error(message);

            DetectError(new ClientError(message, ErrorType.CRITICAL).AssignCode(ClientErrorCode.ERROR_IN_MULTI_EXECUTOR));
        }

        /// <summary>
        /// Registers the action under its hash when it is a PresidentAction, so a later reply with
        /// that hash settles it. Other types are ignored, and a repeated hash replaces the earlier
        /// entry.
        /// </summary>
        public override void ReportCombined(ActionBase action)
        {
            if (action is PresidentAction)
            {
                m_pendingActions[action.hash] = action as PresidentAction;
            }
        }

        /// <summary>
        /// StartAction runs for every action. Only types carrying MultiPlayActionAttribute go on to
        /// be prepared, synced and held pending.
        /// </summary>
        protected override void ExecuteImpl(UserModel context, ActionBase<UserModel> action)
        {
            action.self = Session.current.user;
            action.executingContext = context;

            StartAction(action, context);

            MultiPlayActionAttribute attr = action.GetType().GetAttribute<MultiPlayActionAttribute>();

            if (attr == null)
            {
                return;
            }

            // An incompatible action is not run: listeners are told, and the action is finished at
            // once.
            if (!CanExecute(action))
            {
                DetectedIncompatibleAction();
                action.Finish(action.executingContext);
                return;
            }

            // Snapshots taken around Prepare measure only what Prepare spent; Sync falls outside
            // the measurement.
            UserResources before = new UserResources(Session.current.user);
            var error = (Exception)null;

            if ((error = Do(() => { return action.Prepare(context); })) == null)
            {
                UserResources after = new UserResources(Session.current.user);

                if ((error = Do(() => { action.Sync(context); return true; })) == null)
                {
                    // Only attribute-marked spending actions record a diff. Dictionary.Add throws
                    // if the hash already has one.
                    if (attr.hasDecresingResouce)
                    {
                        m_diffResources.Add(action.hash, before - after);
                    }

                    // Held until a matching reply arrives or cleanup expires it.
                    m_pendingActions[action.hash] = action;
                }
                else
                {
                    // A failed Prepare or Sync fails the action and finishes it right away, and
                    // nothing is recorded as pending.
                    action.FailSync();
                    action.Finish(context);
                }
            }
            else
            {
                action.FailSync();
                action.Finish(context);
            }
        }

        protected override void OnTickImpl()
        {
            DateTime now = DateTime.Now;

            // Cleanup runs at most about once per second, whatever the tick rate.
            if ((now - m_lastCleanupAt).TotalSeconds > 1)
            {
                m_lastCleanupAt = now;
                CleanupPendingActions();
            }

        }

        private void CleanupPendingActions()
        {
            DateTime now = DateTime.Now;

            // Iterates over a copy because entries are removed inside the loop.
            foreach (var action in m_pendingActions.Values.ToArray())
            {
                // Actions older than inconsistentErrorDuration are handled as if an error reply
                // had arrived, and what they spent is given back.
                if (action.createdAt + President.Models.Defs.ConstantsDef.Instance.inconsistentErrorDuration < now)
                {
                    m_pendingActions.Remove(action.hash);
                    // The user passed on for finishing is looked up fresh in the session by the
                    // executing context's id.
                    ProcessErrorAction(action, m_session.RetrieveUser(action.executingContext.id));
                    RollbackResources(action.hash);
                }
            }
        }
    }

    /// <summary>
    /// Marker attribute: ExecuteOnOthers copies the fields that carry it from a reply onto the
    /// pending local action.
    /// </summary>
    public class OverwriteFieldAttribute : Attribute
    {
    }
}
