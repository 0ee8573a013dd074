/*
 * Marks an action class for friend-social play and carries one flag, isLocalActionForMe, which is
 * false by default.
 */
namespace President.Models
{
    using System;

    public class FriendSocialActionAttibute : Attribute
    {
        public bool isLocalActionForMe;
        public FriendSocialActionAttibute(bool isLocalActionForMe = false)
        {
            this.isLocalActionForMe = isLocalActionForMe;
        }
    }
}
