using System.Collections.Generic;
using System.Linq;

namespace President.Models
{
	public partial class BuildingModel
	{
		/// <summary>
		/// The session's trackers (PvP decks, saved layouts), each paired with this building.
		/// GridFacade.tracker.On(pair) tells that tracker the building has gone to storage; the
		/// layout edit moves buildings to storage without an action, so no action tells them.
		/// </summary>
		public IEnumerable<STuple<ITracker, BuildingModel>> GetTrackers()
		{
			return Session.current.trackers.Select(t => STuple.Create(t, this));
		}
	}
}
