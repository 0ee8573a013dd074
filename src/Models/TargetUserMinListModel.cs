/*
 * Wraps one UserRelationshipModel, which UserMinListModel.UpdateFollow reads to refresh follow
 * flags.
 */
namespace President.Models
{
    public class TargetUserMinListModel
    {
        [SerializableField("user")]
        protected UserRelationshipModel m_user;

        public UserRelationshipModel user { get { return m_user; } }
    }
}
