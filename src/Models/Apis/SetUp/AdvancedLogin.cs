/*
 * Describes the email login request to /registers/auth-president and is marked UseDefaultKey, as
 * is the Google login. It posts email, password and device id, set once in the constructor and
 * stored as given, and types the response as AdvancedLoginResponse.
 */
namespace President.Models.Apis.SetUp
{
    [President.Networking.UseDefaultKey]
    [President.Networking.EntryPoint("/registers/auth-president")]
    public class AdvancedLogin : President.Networking.Api<AdvancedLoginResponse> {
        [President.Networking.PostParam("email")]
        protected string m_email;
        [President.Networking.PostParam("password")]
        protected string m_password;
        [President.Networking.PostParam("deviceId")]
        protected string m_deviceId;

        public AdvancedLogin(string email, string password, string deviceId)
        {
            m_email     = email;
            m_password  = password;
            m_deviceId  = deviceId;
        }
    }
}
