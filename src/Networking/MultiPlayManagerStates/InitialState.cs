/*
 * Idle state that keeps the base defaults: not working, no stream.
 */
using UnityEngine;

namespace President.Networking.MultiPlayManagerStates
{
    public class InitialState : Base
    {
    }
}
