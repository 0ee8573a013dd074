/*
 * Keeps the user passed to Setup, for a post-processor that is also a proxyable calculator.
 */
namespace President.Models.Future
{
	using Models.Defs;

	public class AttackerLevelUpProcessor : PostProcessor, IProxyableCalculator
    {
        protected UserModel m_user;

        public virtual void Setup(UserModel user)
        {
            m_user = user;
        }

        protected override void PostProcess()
        {
        }
    }
}
