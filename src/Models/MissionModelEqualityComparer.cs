/*
 * Treats two missions as equal when their defId values match, so hash sets hold one mission per
 * definition.
 */
using System;
using System.Collections.Generic;

namespace President.Models
{
    public class MissionModelEqualityComparer : IEqualityComparer<MissionModel>
    {
        public bool Equals(MissionModel a, MissionModel b)
        {
            return a.defId.Equals(b.defId);
        }
        public int GetHashCode(MissionModel a)
        {
            return a.defId.GetHashCode();
        }
    }
}
