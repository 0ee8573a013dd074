/*
 * Exposes the water value and rate by passing skillParam to a default struct T, whose IParamType
 * logic computes the number.
 */
namespace President.Models.Skills
{
	public class PlaceWaterPassiveSkill<T> : PlaceFieldTypePassiveSkill, IBuildingPassiveSkill, IAreaWaterPassiveSkill where T : struct, IParamType
	{
		public int GetWaterValue()
		{
			return ((new T()).GetValue(this.skillParam));
		}
		public int GetWaterRate()
		{
			return ((new T()).GetRate(this.skillParam));
		}
	}
}
