/*
 * Posts a single enable flag, fixed at construction, to the in-app notification setting; the
 * response is Empty.
 */
using President.Networking;

namespace President.Models.Apis.SetUp
{
    [EntryPoint("/user-settings/set-inapp-notification")]
    public class SetInAppNotification : Api<Empty>
    {
        [PostParam("enable")]
        protected bool m_enable;

        public SetInAppNotification(bool enable)
        {
			m_enable = enable;
        }
    }
}
