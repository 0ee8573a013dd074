/*
 * Wraps an optional UserModel from a response and exposes it read-only.
 */
namespace President.Models
{
    public class OpenAreaModel
    {
        [SerializableField("user")]
        [Optional]
        protected UserModel m_user;

        public OpenAreaModel()
        {
        }

        public UserModel user
        {
            get { return m_user; }
        }
    }
}
