/*
 * Describes one multi-area room: its id, read from "id", and the users in it, read from "users".
 */
using System.Collections.Generic;
using LitJson;

namespace President.Models
{
    public class MultiAreaModel
    {
        [SerializableField("id")]
        private XorInt m_id;

        [SerializableField("users", "ルームのユーザー一覧")]
        private List<UserModel> m_users;

        public MultiAreaModel()
        {

        }

        public int multiAreaId
        {
            // This relies on an implicit conversion from XorInt to int.
            get { return m_id; }
        }

        public List<UserModel> users
        {
            get { return m_users; }
        }
    }
}
