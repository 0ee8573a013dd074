/*
 * A collection of building abilities with no members beyond its base class.
 */
using UnityEngine;


namespace President.Models
{
	public class BuildingAbilities : CollectionManager<BuildingAbilityModel>
	{
		
		public BuildingAbilities()
		{
		}
	}
}
