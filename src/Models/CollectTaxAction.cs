/*
 * Implements the tax-collecting building skill on top of the people-based coin action. The
 * collectable amount is the team's current people count, and only the acting user is a target.
 * Every other teammate gets a coin reservation for m_coin. The extension method builds the action
 * from a building and runs it through the user's executor.
 */
using System.Collections.Generic;
using System.Linq;

namespace President.Models
{
    [MultiPlayAction(true)]
    [PresidentAction(ActionType.BuildingSkill_collectTax)]
    public class CollectTaxAction : GetCoinTotalPeopleAction
    {
        public CollectTaxAction()
        {
        }

        public CollectTaxAction(BuildingModel building)
            : base(building)
        {
        }

        /// <summary>
        /// Looks up each team member's session object by id. It adds a CoinReservation for every
        /// member that is not the same object as the acting user, so the actor never reserves coins
        /// from themself.
        /// </summary>
        public override void AttachReservationImpl(UserModel user)
        {
            foreach (var u in user.GetTeam().users.Select(x => currentSession.RetrieveUser(x.id))) {
                if (u != user) {
                    AddReservation(new CoinReservation(u, m_coin));
                }
            }
        }

        protected override long GetCollectableCoin(UserModel user)
        {
            // The amount equals the team's current people count, so a team of 12 people yields 12
            // coins.
            return TeamModel.GetCurrentPeople(user);
        }

        protected override IEnumerable<UserModel> GetTargetUsers(UserModel user)
        {
            // Yields only the acting user, even though reservations go to the teammates.
            yield return user;
        }
    }

    static class CollectTaxActionExtensions
    {
        public static CollectTaxAction CollectTax(this IHasUserExecutor user, BuildingModel building)
        {
            return user.Execute<CollectTaxAction>(new CollectTaxAction(building));
        }
    }
}
