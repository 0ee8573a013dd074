using System.Linq;

namespace President.Models
{
    /// <summary>
    /// The teams of a match, keyed by team id.
    /// </summary>
    public class Teams : CollectionManager<TeamModel>
    {
        public Teams()
        {
        }

        /// <summary>
        /// A user (or a reference to one) is found through the member lists, because a user's own
        /// teamId is read from here; a user in no team gets TeamModel.empty. Anything else is
        /// looked up by its team id, and null means no such team.
        /// </summary>
        public TeamModel Get(IHasTeamId hasTeamId)
        {
            if (hasTeamId == null)
            {
                return null;
            }
            var user = hasTeamId as IHasUserId;
            if (user != null)
            {
                return elements.FirstOrDefault(t => t.users.Any(u => u.id == user.id)) ?? TeamModel.empty;
            }
            return GetByHash(hasTeamId.teamId.ToString());
        }
    }
}
