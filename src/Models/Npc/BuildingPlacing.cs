/*
 * Holds one candidate spot for a building: a grid position and a rotation flag. It derives the
 * footprint from the rotated shape and the effect area from the building's effect range.
 */
using UnityEngine;
using President.Models.Defs;


namespace President.Models.Npc
{
    public class BuildingPlacing
    {
        public IHasBuildingParameter building;
        public Vector2 pos;
        public bool rotation;

        public BuildingDef def { get { return building.buildingParam.building; } }

        public RectArea GetArea()
        {
            var s = building.buildingParam.GetRotatedShape(rotation);
            return new RectArea((int)pos.x, (int)pos.y, (int)s.x, (int)s.y);
        }

        public IArea GetEffectArea()
        {
            var range = building.GetEffectRange();
            // When rotated, the effect range's x and y are swapped to follow the footprint. For
            // example, a range of (3, 1) becomes (1, 3).
            if (rotation) {
                var w = range.x;
                range.x = range.y;
                range.y = w;
            }

            return GetArea().GetExpandedArea((int)range.x, (int)range.y);
        }
    }
}
