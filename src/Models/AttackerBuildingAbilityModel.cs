/*
 * Intermediate base that the defense and attacker-generation ability models extend. It adds no
 * state and passes the start time, completion time and hash to BuildingAbilityModel.
 */
using System;

namespace President.Models
{
    public class AttackerBuildingAbilityModel : BuildingAbilityModel
    {
        public AttackerBuildingAbilityModel()
        {
        }

        public AttackerBuildingAbilityModel(DateTime start, DateTime complete, string hash)
            : base(start, complete, hash)
        {
        }
    }
}
