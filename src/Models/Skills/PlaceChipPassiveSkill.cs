/*
 * Chip-collecting version of the field-type skill. It reports coin rate and value through T's
 * IParamType logic, and it narrows its targets to buildings that collect CHIP.
 */
using President.Models.Defs;
namespace President.Models.Skills
{
	public class PlaceChipPassiveSkill<T> : PlaceFieldTypePassiveSkill, IBuildingPassiveSkill, IAreaCoinPassiveSkill
		where T : IParamType, new ()
	{
		public int GetCoinRate()
		{
			// A value-type T gives a non-null default, which is used as is. A reference-type T
			// gets a new instance on each call. GetCoinValue below follows the same path.
			return ((default (T) != null ? default(T) : System.Activator.CreateInstance<T>())).GetRate(this.skillParam);
		}
		public int GetCoinValue()
		{
			return ((default (T) != null ? default(T) : System.Activator.CreateInstance<T>())).GetValue(this.skillParam);
		}
		public override bool IsEffected (BuildingModel self, BuildingModel target)
		{
			// The base field-type check must pass first; the collect-type test only narrows the
			// result further.
			return base.IsEffected (self, target) && (target.def.collectType == BuildingDef.CollectType.CHIP);
		}
	}
}
