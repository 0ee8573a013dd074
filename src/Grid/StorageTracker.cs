using President.Models;

namespace President.Grid
{
	/// <summary>
	/// Tells the session's trackers about a building the grid put into storage itself (the
	/// layout edit) rather than through an action, which would have told them.
	/// </summary>
	public class StorageTracker
	{
		/// <summary>
		/// The tracker of the pair hears that the pair's building has gone to storage.
		/// </summary>
		public void On(STuple<ITracker, BuildingModel> tracker)
		{
			tracker.first.MoveToStorage(tracker.second);
		}
	}
}
