/*
 * Requests another user's status. The user id is posted as an XorInt, and the region is kept out
 * of the posted parameters.
 */
using President.Models.Defs;
using President.Models;
using President.Networking;
using President.Models.Skills;

namespace President.Models.Apis
{
    [EntryPoint("/user-friends/status")]
    public class UserInfo : Api<UserInfoModel>
    {
        [PostParam("userId")]
        protected XorInt m_userId;

        protected string m_userRegion;

        public UserInfo(int userId, string region)
        {
            m_userId = new XorInt(userId);
            m_userRegion = region;
        }

        /// <summary>
        /// Overrides the base request's region URL with the region string passed to the
        /// constructor.
        /// </summary>
        public override string GetRegionURL()
        {
            return m_userRegion;
        }
    }
}
