/*
 * Exposes the item value and rate by handing skillParam to a default struct T, whose IParamType
 * implementation computes the result.
 */
namespace President.Models.Skills
{
	public class PlaceItemPassiveSkill<T>:PlaceFieldTypePassiveSkill, IBuildingPassiveSkill, IAreaItemPassiveSkill where T:struct, IParamType
	{
		public int GetItemValue()
		{
			return ((new T()).GetValue(this.skillParam));
		}
		public int GetItemRate()
		{
			return ((new T()).GetRate(this.skillParam));
		}
	}
}
