
/*
 * Posts a single boolean, "enable", taken from the constructor, and reads the reply as Empty.
 */
using UnityEngine;

using President.Networking;

namespace President.Models.Apis.SetUp
{
    /// <summary>プッシュ通知API.</summary>
    [EntryPoint("/user-settings/set-push")]
    public class SetPush : Api<Empty>
    {
        [PostParam("enable")]
        protected bool m_enable;

        public SetPush(bool enable)
        {
            m_enable = enable;
        }
    }
}
