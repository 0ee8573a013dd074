/*
 * Queues player actions and sends them in batches, one network request at a time, checking every
 * LateUpdate. RequestSend enqueues an action and restarts the quiet-period timer. ShouldSend lets
 * a batch go only when no request is awaiting its reply, the locker is open, any scene set by
 * LockForComplete has its completion action queued, and the delay from GetTimeToSend has passed.
 * Send packs as many queued actions as ActionListModel allows, stamps each with session data, and
 * hands the list to SendAction. The reply callback unlocks m_processing and marks every action as
 * succeeded or failed. DiscardAll bumps m_context so that a reply to an earlier request is
 * ignored.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using President.Models;
using President.Models.Defs;
using President.Models.Apis;
using President.Networking;

namespace President
{
    public class ActionSender : InjectableSingletonBehaviour<ActionSender, IActionSender>, IActionSender, ILockable
    {
        /// <summary>
        /// Exposed through ILockable; while this locker is held, ShouldSend returns false and
        /// actions just accumulate in the queue.
        /// </summary>
        Locker m_locker = new Locker().SetLabel("ActionSender");
        public Locker locker
        {
            get { return m_locker; }
        }

        public event System.Action<Error> OnError;

        /// <summary>
        /// Seconds of quiet after the last RequestSend before a single-play batch goes out.
        /// </summary>
        [SerializeField]
        double m_timeToSend = 0.5;
        /// <summary>
        /// Once the queue holds more actions than this, GetTimeToSend drops the delay to zero.
        /// </summary>
        [SerializeField]
        int m_maxBuffer = 20;
        /// <summary>
        /// Generation counter that each request captures; DiscardAll increments it so replies from
        /// before the discard do nothing.
        /// </summary>
        int m_context;
        /// <summary>
        /// Holds the time of the last enqueue, not of the last send; Flush sets it to zero so the
        /// elapsed-time check passes at once.
        /// </summary>
        double m_lastSendTime;

        Queue<PresidentAction> m_actions = new Queue<PresidentAction>();
        /// <summary>
        /// Held from Send until the reply arrives, so at most one request is ever in flight.
        /// </summary>
        Locker m_processing = new Locker();
        /// <summary>
        /// While set, sending waits until a CompleteSceneAction for this scene is queued, and that
        /// batch is then force-combined.
        /// </summary>
        Def<SceneDef>.Ref m_scene;
        /// <summary>
        /// Measured in scaled game time, which TryPurgeScene compares against its 10 second limit.
        /// </summary>
        float m_sceneSetAt;

        static Logger logger = new Logger("network.action");

        bool isMultiPlay
        {
            get
            {
                return Session.current != null && Session.current.executor is MultiPlayExecutor;
            }
        }

        /// <summary>
        /// Handed to SendAction; a value of zero makes it return without sending anything.
        /// </summary>
        int m_retryCount = 5;
        public int retryCount
        {
            get { return m_retryCount; }
            set { m_retryCount = value; }
        }

        public bool isWorking
        {
            get
            {
                return hasAction || m_processing.isLocked;
            }
        }

        public bool hasAction
        {
            get
            {
                return m_actions.Count > 0;
            }
        }

        /// <summary>
        /// Queue.Peek throws on an empty queue, so callers check hasAction first.
        /// </summary>
        public PresidentAction nextAction
        {
            get
            {
                return m_actions.Peek();
            }
        }

        public void Flush()
        {
            m_lastSendTime = 0;
        }

        /// <summary>
        /// The context is bumped before clearing so a reply still in flight returns early instead
        /// of unlocking or reporting; the unlock lets a new batch start straight away.
        /// </summary>
        public void DiscardAll()
        {
            ++m_context;
            m_actions.Clear();

            if (m_processing.isLocked)
            {
                m_processing.Unlock();
            }
        }

        /// <summary>
        /// Every enqueue restarts the wait, so a steady burst of actions keeps postponing the send
        /// until input goes quiet.
        /// </summary>
        public void RequestSend(PresidentAction action, UserModel user)
        {
            m_actions.Enqueue(action);
            m_lastSendTime = Time.realtimeSinceStartup;
            // A DontBufferAttribute on the action's class skips the buffering delay.
            if (action.GetType().GetAttribute<DontBufferAttribute>() != null)
            {
                Flush();
            }
        }

        public void LockForComplete(SceneDef scene)
        {
            m_scene = scene.Reference;
            m_sceneSetAt = Time.time;
        }

        /// <summary>
        /// Example: with the maximum at 20, a queue of 21 returns 0, and the batch goes on the next
        /// frame. In multiplay the smallest delay tolerance among the queued actions wins, so the
        /// most urgent action sets the pace.
        /// </summary>
        float GetTimeToSend()
        {
            if (m_actions.Count > m_maxBuffer)
            {
                //超えてたら送信
                return 0f;
            }
            else if (isMultiPlay)
            {
                //送ったら相手が操作できなくなるアクションが出たら送信
                return m_actions.Select(x => x.GetDelayTolerance()).Min();
            }
            else
            {
                return (float)m_timeToSend;
            }
        }

        bool ShouldSend()
        {
            if (m_processing.isLocked)
            {
                //前の処理の返信が来てない
                return false;
            }
            if (!hasAction)
            {
                //送るもの無し
                return false;
            }
            if (this.IsLocked())
            {
                return false;
            }
            // Blocks the send until the completion action for the locked scene is among the queued
            // actions.
            if (m_scene != null
                && !m_actions.OfType<CompleteSceneAction>()
                    .Any(x => x.scene.id == m_scene.id))
            {
                return false;
            }
            //送信間隔が短い
            if (Time.realtimeSinceStartup - m_lastSendTime <= GetTimeToSend())
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Clears the scene gate after 10 seconds so sending cannot stay blocked if the completion
        /// action never arrives.
        /// </summary>
        void TryPurgeScene()
        {
            //vsyncがオフだと、TESTの終了時だけupdate内に3回とか入ってしまうので
            if (m_scene != null && Time.time - m_sceneSetAt > 10)
            {
                m_scene = null;
            }
        }

        void LateUpdate()
        {
            TryPurgeScene();
            if (ShouldSend())
            {
                // Combining is forced only for the batch that satisfied the scene gate; the gate
                // is then cleared.
                Send(m_scene != null);
                m_scene = null;
            }
        }

        /// <summary>
        /// The first action is always sent. Further actions join while they are packable (or
        /// combining is forced) and also force-packable. Every non-null result from Pack is
        /// reported to the executor as combined.
        /// </summary>
        void Send(bool forceCombine)
        {
            m_processing.Lock();
            var action = m_actions.Dequeue();
            var list = new ActionListModel(action);
            while (hasAction && (list.IsPackable(nextAction) || forceCombine) && list.IsForcePackable(nextAction))
            {
                var a = m_actions.Dequeue();
                var packed = list.Pack(a, forceCombine);
                if (packed != null)
                {
                    Session.current.executor.ReportCombined(packed);
                }
            }

            // Each packed action takes the next count from the session, in send order, before the
            // dispatcher is told that its sync has started.
            foreach (var a in list.actions)
            {
                a.sessionHash = Session.current.sessionHash;
                a.sleepSessionHash = Session.current.sleepSessionHash;
                a.actionCount = Session.current.AcquireCount();
                Session.current.dispatcher.SyncStarted(a);
            }

            SendAction(retryCount, 0, list);
        }

        /// <summary>
        /// Returns true once the request is issued; the outcome arrives only through the callback.
        /// </summary>
        bool SendAction(int retry, int delay, ActionListModel list)
        {
            if (retry == 0) { return false; }

            int context = m_context;
            var api = HttpManager.Instance.GenSendAction(list, Session.current.multiAreaId);
            api.RequestWithRetry(
                (error, t, w) =>
                {
                    // A discard happened after this request was sent, so its reply is dropped.
                    if (context != m_context) { return; }

                    m_processing.Unlock();

                    // On a critical error every action in the batch fails and OnError is raised;
                    // otherwise every action is marked successful.
                    if (error.hasCriticalError)
                    {
                        foreach (var action in list.GetActions())
                        {
                            action.FailSync();
                        }
                        OnError.SafeInvoke(error);
                    }
                    else
                    {
                        foreach (var action in list.GetActions())
                        {
                            action.SuccessSync();
                        }
                    }

                    return;
                },
                3,
                0,
                30
            );
            return true;
        }
    }

    /// <summary>
    /// build時などの間隔を気にせずAPI_COMPLETEを呼ぶ
    /// </summary>
    public class DontBufferAttribute : System.Attribute
    {
    }
}
