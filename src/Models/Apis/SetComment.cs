
using UnityEngine;

using President.Networking;
using President.Models.Defs;

namespace President.Models.Apis
{
    /// <summary>ユーザーコメント変更API.</summary>
    [EntryPoint("/users/set-comment")]
    public class SetComment : Api<SetComment.Response>
    {
        //==================================================
        // Requests
        //==================================================
        #region [Requests]
        [PostParam("comment")]
        protected string m_comment;

        /// <summary>
        /// The constructor is the only place the comment is set, so each change needs a new request
        /// object.
        /// </summary>
        public SetComment(string comment)
        {
            // Stored unchanged and posted as "comment".
            m_comment = comment;
        }
        #endregion

        //==================================================
        // Response
        //==================================================
        #region [Response]
        public class Response
        {
        }
        #endregion
    }
}
