/*
 * Counts, for each building, how many of its neighbors are roads or bridges, and updates both
 * sides of each neighbor pair as a building is added or removed.
 */
namespace President.Models
{
	public class ConnectedToRoadCalculator : IUserBuildingIndexer
	{
		public ConnectedToRoadCalculator(Buildings buildings)
		{
		}

		public void Dispose()
		{
		}

		public void Add(BuildingModel building)
		{
			foreach (var item in building.neighborings)
			{
				if ((building.IsRoad() || building.IsBridge()))
					item.roadsConnected += 1;
				if (item.IsRoad() || item.IsBridge())
					building.roadsConnected += 1;
			}
		}

		public void Remove(BuildingModel building)
		{
			// Mirrors Add step for step, so an Add followed by a Remove of the same building
			// leaves every counter where it was.
			foreach (var item in building.neighborings)
			{
				if ((building.IsRoad() || building.IsBridge()))
					item.roadsConnected -= 1;
				if (item.IsRoad() || item.IsBridge())
					building.roadsConnected -= 1;
			}
		}
	}
}
