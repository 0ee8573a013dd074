/*
 * Describes the request to /user-settings/set-password, posting a password and its confirmation.
 * Both are stored as given without comparison, and a SuccessModel carrying the success flag and
 * failure reason is expected back.
 */
namespace President.Models.Apis.SetUp
{
    [President.Networking.EntryPoint("/user-settings/set-password")]
    public class SetParentalPassword : President.Networking.Api<SuccessModel>
    {
        [President.Networking.PostParam("password")]
        protected string m_password;

        [President.Networking.PostParam("confirmPassword")]
        protected string m_confirmPassword;

        public SetParentalPassword(string password, string confirmPassword)
        {
            m_password = password;
            m_confirmPassword   = confirmPassword;
        }
    }
}
