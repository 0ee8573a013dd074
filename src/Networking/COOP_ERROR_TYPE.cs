/*
 * Error kinds with a single member, CONNECT_FAILED, whose implicit value is 0.
 */
using UnityEngine;
using President.Models;

namespace President.Networking
{
    public enum COOP_ERROR_TYPE
    {
        CONNECT_FAILED,
    }
}
