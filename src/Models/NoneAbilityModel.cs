/*
 * NoneAbilityModel is the ability subtype for the NONE type, with no behaviour of its own.
 */
using UnityEngine;

namespace President.Models
{
	[SubClass(BuildingAbilityType.NONE)]
    public class NoneAbilityModel : BuildingAbilityModel
    {
		public NoneAbilityModel(){}
	}
}
