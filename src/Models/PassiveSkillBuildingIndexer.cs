/*
 * Filters the base indexer to buildings whose def lists at least one passive skill of type T; a
 * null or empty list fails the filter.
 */
using System.Linq;

using President.Models.Defs;

namespace President.Models
{
	public class PassiveSkillBuildingIndexer<T> : UserBuildingIndexer
	{
		public PassiveSkillBuildingIndexer() : base(Cond) { }

		private static bool Cond(BuildingModel building)
		{
			if (building.def.passiveSkills.IsNullOrEmpty())
			{
				return false;
			}

			var skills = building.def.passiveSkills.OfType<T>();

			return skills.Any();
		}
	}
}
