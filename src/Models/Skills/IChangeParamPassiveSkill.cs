/*
 * Standalone contract, not derived from IBuildingPassiveSkill, giving a rate, a value and an
 * IsEffected check per building.
 */
using UnityEngine;

namespace President.Models.Skills {
	public interface IChangeParamPassiveSkill
	{
		int GetRate (BuildingModel self);

	    int GetValue (BuildingModel self);

		bool IsEffected (BuildingModel self, BuildingModel target);
	}

}
