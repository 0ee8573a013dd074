/*
 * Weights each matching supporting building by its current people count, so occupancy rather than
 * footprint sets the base multiple.
 */
using UnityEngine;
using President.Models.Defs;

namespace President.Models.Skills
{
    public class MultipleFromSupportBuildingPeoplePassiveSkill<T> : MultipleBuildingPassiveSkill<T> where T : struct, IParamType
    {
        protected override long GetEffectedValue(BuildingModel sup)
        {
            return sup.GetCurrentPeople();
        }
    }
}
