/*
 * BrokenBuildingAbilityModel is the broken state of a building's ability, a timer that runs one
 * minute by default. Deleting the state recovers the building.
 */
using UnityEngine;

namespace President.Models
{
	[SubClass(BuildingAbilityType.BROKEN)]
    public class BrokenBuildingAbilityModel : NotAvailableBuildingAbilityModel
    {
		public static readonly System.TimeSpan BROKEN_TIME = System.TimeSpan.FromMinutes(1);
		public BrokenBuildingAbilityModel(){}
		public BrokenBuildingAbilityModel(System.DateTime start, string hash) : base(start, start.Add(BROKEN_TIME), hash){}
		public BrokenBuildingAbilityModel(System.DateTime start, System.DateTime end, string hash) : base(start, end, hash) { }
		public BrokenBuildingAbilityModel(System.DateTime start, System.TimeSpan end, string hash) : base(start, start.Add(end), hash) { }

		public void ReBroken()
		{
			this.m_startedAt = TimeProvider.time;
			// The end time is read back from startedAt, so it must be set after the start is reset
			// to the current time.
			this.m_completedAt = this.startedAt.Add(BROKEN_TIME);
		}

		/// <summary>
		/// When this state is removed, the building is told to recover.
		/// </summary>
		public override void DeleteInvoke(UserModel user, BuildingModel building)
		{
			building.Recovery();
		}
    }
}
