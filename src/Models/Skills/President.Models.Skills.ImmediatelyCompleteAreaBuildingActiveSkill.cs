/*
 * A building active skill that immediately raises the level of one building inside the used
 * building's effect area. Invoke gathers candidates from the team's buildings in team multiplayer,
 * or else the user's own, and keeps only those IsMatch accepts. It picks one through
 * UnityUtils.Choose. A found target goes to PriceCheck with the rank-up call and
 * PrepareActiveSkill as a further callback. Otherwise the first not-invokable message is shown and
 * PrepareActiveSkill is called directly.
 */
using System.Collections.Generic;
using System.Linq;
using President.Models.Defs;


namespace President.Models.Skills
{
	/// <summary>
	/// 建物を指定したレベルまで完成して、そのレベルをあげる
	/// </summary>
	[SubClass(SkillType.IMMEDIATELY_COMPLETE_AREA_BUILDING)]
	[StaticSerializable]
	public class ImmediatelyCompleteAreaBuildingActiveSkill : Defs.BuildingActiveSkill, IStaticSerializable
	{
		void IStaticSerializable.Deserialize(SerializationContext ctx, IDeserializationRoot dic)
		{
			ObjSerializer.DeserializeFields(ctx, this, dic);
		}

		/// <summary>
		/// アクティブスキルパラメーター
		/// </summary>
		[SerializableField("skillParam", "アクティブスキルパラメーター")]
		protected BuildingsSkillParam m_skillParam;
		public BuildingsSkillParam skillParam { get { return m_skillParam; } }
		
		public bool IsMatch(BuildingModel building)
		{
			// A missing or empty matcher list lets every building through; otherwise at least one
			// matcher must accept the building.
			return skillParam.buildingMatcheres.IsNullOrEmpty() || skillParam.buildingMatcheres.Any(x => x.Match(building));
		}

		public class BuildingsSkillParam
		{
			/// <summary>
			/// どの建物か
			/// </summary>
			[SerializableField("buildings", "建物条件"), Optional]
			protected List<BuildingMatcher> m_buildingMatcheres;
			public List<BuildingMatcher> buildingMatcheres { get { return m_buildingMatcheres; } }
		}

		public override void Invoke(UserModel user, BuildingModel building)
		{
			List<BuildingModel> targetBuildings = new List<BuildingModel>();

			if (Session.current.isTeamMulti)
			{
				// A candidate must overlap the effect area, be completed, be neither promoting nor
				// holding a promotion context, and have a next level parameter to rise to.
				targetBuildings = user.buildings.teamBuildings[user]
					.Where(x => building.GetEffectArea().IsCollided(x.GetArea()))
						.Where(x => x.completed)
						.Where(x => !x.isPromoting)
						.Where(x => x.promotionContext == null)
						.Where(x => x.buildingParam.GetNext() != null)
					.ToList();
			}
			else
			{
				targetBuildings = user.buildings.userBuildings[user]
					.Where(x => building.GetEffectArea().IsCollided(x.GetArea()))
						.Where(x => x.completed)
						.Where(x => !x.isPromoting)
						.Where(x => x.promotionContext == null)
						.Where(x => x.buildingParam.GetNext() != null)
					.ToList();
			}
			
			var target = UnityUtils.Choose(targetBuildings.Where(x => IsMatch(x)), null);

			// A null result from Choose means nothing qualified, so the alert branch runs.
			if (target != default(BuildingModel))
			{
				PriceCheck(user, building, () => user.ImmedeitelyRankUpAreaBuilding(building, target), building.PrepareActiveSkill);
			}
			else
			{
				var message = descDef.staff.notInvokableMessages[0];
				GameUI.Instance.ShowAlertDialog(message, () => { });
				building.PrepareActiveSkill();
			}
		}
	}
}
