
/*
 * Two requests with no parameters that share SuccessModel as their reply type. One posts to the
 * set-stopper endpoint and the other to the reset-stopper endpoint.
 */
using UnityEngine;

using President.Networking;

namespace President.Models.Apis.SetUp
{
    /// <summary>AllクリアカンストAPI.</summary>
    [EntryPoint("/user-settings/set-stopper")]
    public class SetStopper : Api<SuccessModel>
    {
        public SetStopper()
        {
        }
    }

    /// <summary>カンストストッパー解除API.</summary>
    [EntryPoint("/user-settings/reset-stopper")]
    public class ResetStopper : Api<SuccessModel>
    {
        public ResetStopper()
        {
        }
    }
}
