/*
 * Exposes the electricity value and rate by passing skillParam to a default struct T, whose
 * IParamType implementation does the arithmetic.
 */
namespace President.Models.Skills
{
	public class PlaceElectricityPassiveSkill<T> : PlaceFieldTypePassiveSkill, IBuildingPassiveSkill, IAreaElectricityPassiveSkill where T : struct, IParamType
	{
		public int GetElectricityValue()
		{
			return ((new T()).GetValue(this.skillParam));
		}
		public int GetElectricityRate()
		{
			return ((new T()).GetRate(this.skillParam));
		}
	}
}
