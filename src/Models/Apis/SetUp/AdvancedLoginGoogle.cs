/*
 * Describes the Google account login request to /registers/auth-google, marked UseDefaultKey like
 * the email login. It posts account, accountKey, password and deviceId and expects the same
 * AdvancedLoginResponse as the email login.
 */
using UnityEngine;

namespace President.Models.Apis.SetUp
{
    [President.Networking.UseDefaultKey]
    [President.Networking.EntryPoint("/registers/auth-google")]
    public class AdvancedLoginGoogle : President.Networking.Api<AdvancedLoginResponse> {

        [President.Networking.PostParam("account")]
        protected string m_account;

        [President.Networking.PostParam("accountKey")]
        protected string m_accountKey;

        [President.Networking.PostParam("password")]
        protected string m_password;

        [President.Networking.PostParam("deviceId")]
        protected string m_deviceId;

        /// <summary>
        /// All four values are stored exactly as given, and no parameter is checked for null or
        /// empty here.
        /// </summary>
        public AdvancedLoginGoogle(string account, string accountKey, string password, string deviceId)
        {
            m_account       = account;
            m_accountKey    = accountKey;
            m_password      = password;
            m_deviceId      = deviceId;
        }
    }
}
