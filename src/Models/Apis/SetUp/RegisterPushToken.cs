/*
 * Describes the push token registration request to /pushnotification/device/post, posting one
 * token string and typing the response as string.
 */
namespace President.Models.Apis.SetUp
{
    [President.Networking.EntryPoint("/pushnotification/device/post")]
    public class RegisterPushToken : President.Networking.Api<string>
    {

        [President.Networking.PostParam("token")]
        protected string m_token;

        public RegisterPushToken(string token)
        {
            
            m_token  = token;
        }
    }
}
