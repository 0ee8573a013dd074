/*
 * Login data for visiting another user's town. The town owner arrives as "self", and the visiting
 * player is copied in afterwards through SetLoginUser, so user and self are two separate objects.
 * Visitors, the follow flag and the boost flag come from the response. Scenes are taken from the
 * main login user rather than from this response.
 */
using System.Collections.Generic;
using President.App;
using President.Models.Defs;

namespace President.Models
{
    public class FriendLoginModel : LoginModel
    {
        /// <summary>
        /// Not serialized: it stays null until SetLoginUser runs, and user returns null before
        /// that.
        /// </summary>
        protected UserModel m_user;
        [SerializableField("self", "街を所有しているユーザ")]
        protected UserModel m_self;

        [SerializableField("visitors")]
        protected List<VisitorModel> m_visitors;

        [SerializableField("isFollowed", "自分からみて訪問先のユーザーをフォローしてるかどうか")]
        [Optional]
        public bool m_isFollowed;

        [SerializableField("isBuildingBoost", "時短可能")]
        [Optional]
        protected bool m_isBuildingBoost;

        public FriendLoginModel()
        {
        }

        public override UserModel user { get { return m_user; } }

        /// <summary>
        /// LoadMainで生成したModelからloginUserをコピーする 
        /// </summary>
        /// <param name="user"></param>
        public void SetLoginUser(UserModel user)
        {
            // Stores a deep copy, so later changes to the passed model do not reach this one and
            // the reverse.
            m_user = Duplicate(user);
        }

        public override UserModel self { get { return m_self; } }

        public List<VisitorModel> visitors { get { return m_visitors; } }

        public bool isFollowed { get { return m_isFollowed; } }

        public bool isBuildingBoost { get { return m_isBuildingBoost; } }

        /// <summary>
        /// Read on each access from Main.Instance.loginUserModel, so it always matches the current
        /// main login model.
        /// </summary>
        public override List<Def<SceneDef>.Ref> scenes { get { return Main.Instance.loginUserModel.scenes; } }

        /// <summary>
        /// Uses the town owner's version, so self must be set or this throws.
        /// </summary>
        public override int compatibleVersion { get { return self.compatibleVersion; } }
    }
}
