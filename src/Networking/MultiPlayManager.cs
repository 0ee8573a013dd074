/*
 * Singleton that owns the multiplayer message connection and delegates the connection work to
 * state objects. InitialState is idle, ConnectingState fetches settings and opens the stream, and
 * NormalState exposes the open stream. Use cancels whatever state is current and starts a fresh
 * connection for the chosen usage; Release returns to idle. While the state reports working,
 * Update reads every inbound message out to OnReceiveMsg each frame, then drains the outbound
 * queue that Send fills. Sends made before a connection therefore wait in the queue.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using LitJson;
using President.Models;
using President.Models.Defs;
using MiniJSON;

namespace President.Networking
{
    using State = President.Networking.MultiPlayManagerStates.Base;

    public class MultiPlayManager : SingletonBehaviour<MultiPlayManager>, IMultiPlayManager
    {
        public const int MULTI_MAX_PLAYER_NUM = 6;
        /// <summary>
        /// Seconds JoinAndWait waits for a reply before giving up.
        /// </summary>
        private const float TIME_OUT_TIME = 15f;

        private static Logger logger = new Logger("networking");

        public enum Usage
        {
            MULTI = 1,
            FRIEND =  2,
            MATCHMAKE = 3,

        }

        public static IMultiPlayManager I
        {
            get { return Instance; }
        }

        public event Action<Msg> OnReceiveMsg = delegate { };

        /// <summary>
        /// Backed by a plain delegate field so that Reconnected can invoke it directly.
        /// </summary>
        public event Action OnReconnect
        {
            add { m_reconnect += value; }
            remove { m_reconnect -= value; }
        }

        public event Action<Error> OnError = delegate { };

        public Usage usage
        {
            get;
            private set;
        }

        public Models.MsgSettingModel setting
        {
            get;
            set;
        }

        public bool isReady
        {
            get
            {
                return state.isWorking;
            }
        }

        /// <summary>
        /// True only while a join API generator is held; Use clears it.
        /// </summary>
        public bool joined
        {
            get
            {
                return m_joinApiGenerator != null;
            }
        }

        public int targetUserId
        {
            get;
            set;
        }

        public int targetUserAreaId
        {
            get;
            set;
        }

        public int multiAreaId
        {
            get;
            set;
        }

        private State state
        {
            get { return this.GetCurrentState() as State; }
        }

        private MsgStream stream
        {
            get { return state.stream; }
        }

        private Queue<Msg> m_outBounds = new Queue<Msg>();
        private bool m_loggedIn = false;
        private System.Action m_reconnect;
        private Func<Api> m_joinApiGenerator = null;

        /// <summary>
        /// Starts idle, so state is never null once Awake has run.
        /// </summary>
        private void Awake()
        {
            this.State().Enter<MultiPlayManagerStates.InitialState>();
        }

        public void Use(Usage usage, Action<Error> onConnected)
        {
            // Cancelling first keeps the old state's pending callback from firing when it is left.
            state.SetCancel();
            m_joinApiGenerator = null;
            this.usage = usage;
            this.State().Enter<MultiPlayManagerStates.ConnectingState>(s => s.Setup(onConnected));
        }

        /// <summary>
        /// Sends the request and waits for a message of type T. Each frame adds Time.deltaTime
        /// until 15 seconds have passed. An API error wins over a timeout, and a timeout is
        /// reported as FailedToCreateWebSocketConnection; otherwise the message is passed back. The
        /// handler is removed before the callback in every case.
        /// </summary>
        private IEnumerator JoinAndWait<T>(Api api, Action<Error, T> callback) where T : Msg
        {
            Error apiError = null;
            T ret = null;
            Action<Msg> onMsg = msg => msg.Dispatch<T>(m => { ret = m; });

            OnReceiveMsg += onMsg;

            api.Request((e, r) =>
                {
                    if (e.hasError)
                    {
                        apiError = e;
                    }
                });

            float time = 0f;

            while (apiError == null && ret == null && time < TIME_OUT_TIME)
            {
                time += Time.deltaTime;
                yield return 0;
            }

            OnReceiveMsg -= onMsg;

            if (apiError != null)
            {
                callback(apiError, null);
            }
            else if (ret == null)
            {
                callback(Error.FailedToCreateWebSocketConnection, null);
            }
            else
            {
                callback(Error.None, ret);
            }
        }

        public void Release()
        {
            Release(true);
        }

        public void Release(bool cancel)
        {
            // A cancel stops a connecting state's callback before that state is left.
            if (cancel)
            {
                state.SetCancel();
            }

            // Re-entering is skipped when the manager is already idle.
            if (!(state is MultiPlayManagerStates.InitialState))
            {
                this.State().Enter<MultiPlayManagerStates.InitialState>();
            }
        }

        /// <summary>
        /// Only queues the message; ProcessOutBounds sends it during Update.
        /// </summary>
        public void Send(Msg msg)
        {
            m_outBounds.Enqueue(msg);
        }

        private void OnConnected()
        {

        }

        public void Reconnected()
        {
            m_reconnect.SafeInvoke();
        }

        public void ProcessInBounds()
        {
            while (true)
            {
                // Checked on each pass because a handler may change state and take the stream
                // away.
                if (stream == null)
                {
                    break;
                }

                var result = stream.Read();

                // A null message means nothing more is buffered.
                if (result.second == null)
                {
                    break;
                }

                OnReceiveMsg(result.second);
            }
        }

        public void ProcessOutBounds()
        {
            while (m_outBounds.Any() && stream != null)
            {
                stream.Send(m_outBounds.Dequeue());
            }
        }

        public void Clear()
        {
            // Drops queued outbound messages that have not yet been sent.
            m_outBounds.Clear();
        }

        void Update()
        {
            if (state.isWorking)
            {
                ProcessInBounds();
                ProcessOutBounds();
            }
        }

        public void DetectError(Error e)
        {
            OnError.SafeInvoke(e);
        }
    }
}
