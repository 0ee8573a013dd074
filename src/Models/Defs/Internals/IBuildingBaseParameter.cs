/*
 * Read-only contract for a building's descriptive and gameplay data: display text, rarity and
 * rank, type, image and sound, active and passive skills, produced item count, needed delete items
 * and whether it can be moved.
 */
using System.Collections.Generic;
using UnityEngine;

namespace President.Models.Defs.Internals
{
	public interface IBuildingBaseParameter {
		string name { get; }
        string description { get; }
        int rarity { get; }
        int rank { get; }
        BuildingTypeDef type { get; }
        int displayEffect { get; }
        bool isSpecial { get; }
        string sound { get; }
        GraphicsResourceRepresentation image { get; }
        
        BuildingActiveSkill activeSkill{get;}
		List<BuildingPassiveSkill> passiveSkills{get;}

		int productItemNum{get;}

		List<BuildingDeleteItemDef> needItems { get; }
		bool isMoveable { get; }
	}
}
