/*
 * Posts a level number under the key "levelId", stored as an XorInt, and expects a None reply.
 */
using President.Models;

using President.Networking;
using UnityEngine;

namespace President.Models.Apis
{
    [EntryPoint("/user-share/level-up")]
    public class ShareLevelUp : Api<None>
    {
         [PostParam("levelId")]
        protected XorInt m_level;

        public ShareLevelUp(int level)
        {
            m_level = new XorInt(level);
        }
    }
}
