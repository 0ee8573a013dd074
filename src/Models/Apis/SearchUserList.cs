/*
 * Describes the user search request at /user-friends/search, posting one code value as "code" and
 * typing the response as UserMinListModel.
 */
using UnityEngine;
using President.Networking;

namespace President.Models.Apis
{
    [EntryPoint("/user-friends/search")]
    public class SearchUserList : Api<UserMinListModel>
    {
        [PostParam("code")]
        protected string m_code;

        public string code
        {
            get { return m_code; }
            set { m_code = value; }
        }
    }
}
