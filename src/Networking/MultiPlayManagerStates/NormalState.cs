/*
 * Working, connected state that exposes the stream handed over by ConnectingState. If that stream
 * errors or closes, it re-enters ConnectingState as a reconnection with a callback that does
 * nothing.
 */
using UnityEngine;

namespace President.Networking.MultiPlayManagerStates
{
    public class NormalState : Base
    {
        private bool m_reconnection;
        private MsgStream m_stream;

        public override MsgStream stream
        {
            get { return m_stream; }
        }

        public override bool isWorking
        {
            get
            {
                return true;
            }
        }

        public void Setup(MsgStream stream, bool reconnection)
        {
            this.m_stream = stream;
            this.m_reconnection = reconnection;
        }

        protected override void EnterImpl()
        {
            m_stream.OnError += HandleError;
            m_stream.OnClosed += HandleClosed;
        }

        /// <summary>
        /// Handlers are removed before Close, so closing here does not trigger HandleClosed and
        /// start a reconnect.
        /// </summary>
        protected override void LeaveImpl()
        {
            m_stream.OnClosed -= HandleClosed;
            m_stream.OnError -= HandleError;

            m_stream.Close();
        }

        private void HandleClosed()
        {
            this.Enter<MultiPlayManagerStates.ConnectingState>(x => x.Setup((y) => { }, true));
        }

        private void HandleError(Error error)
        {
            this.Enter<MultiPlayManagerStates.ConnectingState>(x => x.Setup((y) => { }, true));
        }
    }
}
