/*
 * Skill for the NONE type that always reports no effect. Invoke passes the NoneActiveSkill action
 * to PriceCheck as the first callback and null as the second.
 */
using President.Models.Defs;
using President.Models.Actions;
using Assets.President.Models.Actions.Staff;

namespace President.Models.Skills
{
	using President.Models;

	[SubClass(SkillType.NONE), StaticSerializable]
	public class NoneBuildingActiveSkill : BuildingActiveSkill, IStaticSerializable
	{
		void IStaticSerializable.Deserialize(SerializationContext ctx, IDeserializationRoot dic)
		{
			ObjSerializer.DeserializeFields(ctx, this, dic);
		}

		public override bool HasEffect(UserModel user, BuildingModel building)
		{
			return false;
		}

		public override void Invoke(UserModel user, BuildingModel building)
		{
			PriceCheck(user, building,
				() =>
				{
					NoneActiveSkillActionExtension.NoneActiveSkill(user, building);
				},
				null);
		}
	}
}
