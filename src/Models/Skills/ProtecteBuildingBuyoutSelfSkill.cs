/*
 * Building-targeted skill that opposes a buyout on the invoker's own building. IsInvocable
 * requires the building to be a current buyout target, owned by the invoker, and the base check to
 * pass.
 */
namespace President.Models.Skills
{
	using UnityEngine;

	using President.Models;
	using President.Models.Actions;
	using President.Models.Defs;

	[SubClass(SkillType.PROTECT_BUYOUT), StaticSerializable]
	public class ProtecteBuildingBuyoutSelfSkill : DefalutBuildingActiveSkill, IStaticSerializable
	{
		void IStaticSerializable.Deserialize(SerializationContext ctx, IDeserializationRoot dic)
		{
			ObjSerializer.DeserializeFields(ctx, this, dic);
		}

		public override SkillTargetType skillTargetType
		{
			get
			{
				return SkillTargetType.BUILDING;
			}
		}
		
		public override void Invoke(UserModel user, BuildingModel building)
		{
			// The latest buyout is looked up before PriceCheck, and the first callback opposes
			// that one. The second callback calls PrepareActiveSkill on the building.
			var buyout = Session.current.buyouts.GetLatestBuyoutModel(building);
			PriceCheck(user, building,
			           () =>
			           {
				OpposedBuyoutActionExtensions.BuyoutOpposed(user, buyout, building);
			},
			           ()=>
			           {
				building.PrepareActiveSkill();
			});
		}
		
		public override bool IsInvocable(UserModel invoker, BuildingModel building)
		{
			var buyend_flag = Session.current.buyouts.IsTargeting(building);
			var own_flag = building.user.IsSameUser(invoker);
			return buyend_flag && own_flag && base.IsInvocable(invoker, building);
		}
	}
}
