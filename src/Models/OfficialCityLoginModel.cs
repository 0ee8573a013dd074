/*
 * Login data for an official town. The owner comes from "self", and the viewing user is set after
 * parsing as a deep copy through SetLoginUser. The version is the owner's.
 */
using UnityEngine;


namespace President.Models
{
    public class OfficialCityLoginModel : LoginModel
    {
        /// <summary>
        /// Not serialized; it stays null, and user returns null, until SetLoginUser runs.
        /// </summary>
        protected UserModel m_user;
        [SerializableField("self", "街を所有しているユーザ")]
        protected UserModel m_self;

        public OfficialCityLoginModel()
        {
        }

        public override UserModel user { get { return m_user; } }

        /// <summary>
        /// LoadMainで生成したModelからloginUserをコピーする 
        /// </summary>
        /// <param name="user"></param>
        public void SetLoginUser(UserModel user)
        {
            // Copied, so this model does not share the passed user object.
            m_user = Duplicate(user);
        }

        public override UserModel self { get { return m_self; } }

        /// <summary>
        /// Throws if self was not read from the response.
        /// </summary>
        public override int compatibleVersion { get { return self.compatibleVersion; } }
    }
}
