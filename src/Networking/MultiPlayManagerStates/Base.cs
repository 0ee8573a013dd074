/*
 * Default state: it is not working and has no stream, and SetCancel and OnChangeState do nothing
 * unless overridden.
 */
using UnityEngine;

namespace President.Networking.MultiPlayManagerStates
{
    [DestroyableState]
    public class Base : State<MultiPlayManager>
    {
        public virtual bool isWorking { get { return false; } }
        public virtual MsgStream stream { get { return null; } }

        public virtual void OnChangeState(bool used)
        {

        }

        public virtual void SetCancel()
        {

        }
    }
}
