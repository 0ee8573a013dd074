/*
 * Describes the Google account registration request to /registers/create-google-account, posting
 * account, accountKey and password. Unlike the Google login it sends no deviceId and is not marked
 * UseDefaultKey, and its response type is None.
 */
namespace President.Models.Apis.SetUp
{
    [President.Networking.EntryPoint("/registers/create-google-account")]
    public class RegisterGoogleAccount : President.Networking.Api<None> {
        [President.Networking.PostParam("account")]
        protected string m_account;

        [President.Networking.PostParam("accountKey")]
        protected string m_accountKey;

        [President.Networking.PostParam("password")]
        protected string m_password;

        public RegisterGoogleAccount(string account, string accountKey, string password) {
            m_account       = account;
            m_accountKey    = accountKey;
            m_password      = password;
        }
    }
}
