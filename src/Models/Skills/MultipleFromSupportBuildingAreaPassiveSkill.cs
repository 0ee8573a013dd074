/*
 * Weights each matching supporting building by its footprint, shape.x times shape.y, so a 2 by 3
 * building adds 6 to the base total.
 */
using UnityEngine;
using President.Models.Defs;

namespace President.Models.Skills
{ 
    public class MultipleFromSupportBuildingAreaPassiveSkill<T> : MultipleBuildingPassiveSkill<T> where T : struct, IParamType
    {
        protected override long GetEffectedValue(BuildingModel sup)
        {
            var shape = sup.shape;
            return (int)(shape.x * sup.shape.y);
        }
    }
}
