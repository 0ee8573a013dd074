/*
 * Connects in two stages. First, an API chosen by the manager's usage returns the message
 * settings. Then a MsgStream connects, using the settings' token, to a host taken from those
 * settings. Success needs both the connect callback and a ConnectionMsg within 30 seconds, and it
 * hands the open stream to NormalState. Each stage retries through RetryController, and once its
 * retries run out, it reports an error and returns to InitialState. The onConnected callback fires
 * at most once and never after SetCancel.
 */
using UnityEngine;
using System;
using System.Collections;
using President.Models.Apis;
using President.Models;

namespace President.Networking.MultiPlayManagerStates
{
    public class ConnectingState : Base
    {
        private Action<Error> m_onConnected;
        private MsgStream m_stream;
        private bool m_connected;
        private bool m_succeeded;
        private bool m_reconnection;
        private bool m_cancel;
        private RetryController m_retry = new RetryController(count: 2, interval: 3);

        public void Setup(Action<Error> onConnected, bool reconnection = false)
        {
            this.m_onConnected = onConnected;
            this.m_reconnection = reconnection;
        }

        public override void SetCancel()
        {
            m_cancel = true;
        }

        protected override void EnterImpl()
        {
            AcquireConnectionInfo();
        }

        private void AcquireConnectionInfo() 
        { 
            CreateApi().Request((e, _o) =>
                {
                    var o = _o as MsgSettingModel;

                    if (e.hasError)
                    {
                        if (m_retry.failed)
                        {
                            InvokeAndClearOnConnected(e);
                            this.Enter<MultiPlayManagerStates.InitialState>();
                        }
                        else
                        {
                            // Retries the settings request after the controller's wait.
                            this.InvokeAfterCoroutine(StartCoroutine(m_retry.RetryAndWait()), AcquireConnectionInfo);
                        }
                    }
                    else
                    {
                        manager.setting = o;
                        // A fresh controller gives the connection stage its own retry budget.
                        m_retry = new RetryController(count: 2, interval: 3);
                        Connect();
                    }
                }
            );
        }

        private void Connect()
        {
            // A retry can fire after this state has been left, and it must not open a new stream
            // then.
            if (!isActiveState)
            {
                return;
            }

            m_connected = false;
            StartCoroutine(WaitForConnection());

            m_stream = new MsgStream();
            m_stream.OnError += HandleError;
            // The current retry count is passed to GetHost to choose the host.
            m_stream.Connect(manager.setting.GetHost(m_retry.count), manager.setting.token, () =>
                {
                    m_connected = true;
                }
            );
        }

        private IEnumerator WaitForConnection()
        {
            yield return this.WaitUntilOrTimeout(() => m_connected && m_stream.HasMsgOfType(typeof(ConnectionMsg)), 30f);

            // Error handling is detached once the wait ends, whatever the outcome.
            m_stream.OnError -= HandleError;

            if (m_connected && m_stream.HasMsgOfType(typeof(ConnectionMsg)))
            {
                Success();
            }
            else if (m_retry.failed)
            {
                InvokeAndClearOnConnected(Error.FailedToCreateWebSocketConnection);
                this.Enter<MultiPlayManagerStates.InitialState>();
            }
            else
            {
                // The failed stream is closed before a retry makes a new one.
                m_stream.Close();
                this.InvokeAfterCoroutine(StartCoroutine(m_retry.RetryAndWait()), Connect);
            }
        }

        private void Success()
        {
            m_succeeded = true;
            // The callback runs and is cleared before the state change, so LeaveImpl's failure
            // call finds nothing to invoke.
            InvokeAndClearOnConnected(Error.None);
            // NormalState is told this is a reconnection only when one was requested and the
            // manager had already joined.
            this.Enter<MultiPlayManagerStates.NormalState>(s => s.Setup(m_stream, m_reconnection && manager.joined));
        }

        /// <summary>
        /// Hands the callback out only once: it is cleared before being called, and a cancel blocks
        /// it entirely.
        /// </summary>
        private void InvokeAndClearOnConnected(Error e)
        {
            if (m_onConnected != null && !m_cancel)
            {
                var _tmp = m_onConnected; m_onConnected = null;
                _tmp(e);
            }
        }

        private Api CreateApi()
        {
            // MULTI and MATCHMAKE have their own requests. Any other usage, FRIEND included, uses
            // the social request for the target user and area.
            if (manager.usage == MultiPlayManager.Usage.MULTI)
            {
                return new PrepareMulti(manager.multiAreaId);
            }
            else if (manager.usage == MultiPlayManager.Usage.MATCHMAKE)
            {
                return new PrepareMatchmake();
            }

            return new PrepareSocial(manager.targetUserId, manager.targetUserAreaId);
        }

        private void HandleError(Error error)
        {
            // A stream error during connecting drops straight to idle, and LeaveImpl then closes
            // the stream and reports.
            this.Enter<MultiPlayManagerStates.InitialState>();
        }

        protected override void LeaveImpl()
        {
            StopAllCoroutines();

            // Only an unsuccessful leave closes the stream, because on success NormalState owns
            // it.
            if (!m_succeeded)
            {
                if (m_stream != null)
                {
                    m_stream.OnError -= HandleError;
                    m_stream.Close();
                }

                // A failed reconnection that was not cancelled reaches the manager as PingTimeOut.
                if (m_reconnection && !m_cancel)
                {
                    manager.DetectError(Error.PingTimeOut);
                }
            }

            // Reports failure if the callback is still held, for example when the state is left
            // mid-connect without a cancel.
            InvokeAndClearOnConnected(Error.FailedToCreateWebSocketConnection);
        }
    }
}
