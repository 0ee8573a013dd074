/*
 * Describes the request to /user-settings/reset-password, which posts a single password value and
 * expects a SuccessModel whose success flag and reason report the outcome.
 */
namespace President.Models.Apis.SetUp
{
    /// <summary>
    /// パスワード解除
    /// </summary>
    [President.Networking.EntryPoint("/user-settings/reset-password")]
    public class ResetParentalPassword : President.Networking.Api<SuccessModel>
    {
        [President.Networking.PostParam("password")]
        protected string m_password;


        public ResetParentalPassword(string password)
        {
            m_password = password;
        }
    }
}
