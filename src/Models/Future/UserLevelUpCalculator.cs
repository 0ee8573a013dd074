/*
 * After processing, levels up the user given to Setup when the user is not locked and CanLevelUp
 * returns non-null; Setup must run before PostProcess.
 */
using President.Models.Defs;

namespace President.Models.Future
{
    public class UserLevelUpCalculator : PostProcessor, IProxyableCalculator
    {
        private UserModel m_user;

        public virtual void Setup(UserModel user)
        {
            m_user = user;
        }

        protected override void PostProcess()
        {
            if (m_user.IsLocked())
            {
                return;
            }

            if(m_user.CanLevelUp() != null)
            {
                m_user.TryLevelUp();
            }
        }
    }
}
