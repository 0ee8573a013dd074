/*
 * Posts a single enable flag, fixed at construction, to the PvP push setting; the response type is
 * Empty.
 */
using President.Models;
using President.Networking;

namespace President.Models.Apis.SetUp
{
    [EntryPoint("/user-settings/set-push-pvp")]
    public class SetPushPvp : Api<Empty>
    {
        [President.Networking.PostParam("enable")]
        protected bool m_enable;

        public SetPushPvp(bool enable)
        {
            m_enable = enable;
        }
    }
}
