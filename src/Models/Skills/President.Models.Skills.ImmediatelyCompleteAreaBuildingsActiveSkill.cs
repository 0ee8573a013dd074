/*
 * A building active skill that immediately raises the level of up to count buildings inside the
 * used building's effect area. Invoke collects candidates with the same filters as the
 * single-target skill, using team buildings in team multiplayer and the user's own otherwise. It
 * then draws targets one at a time through UnityUtils.Choose among those IsMatch accepts. With no
 * targets it shows the first not-invokable message and calls PrepareActiveSkill itself. Otherwise
 * the whole list goes to PriceCheck with ImmedeitelyRankUpAreaBuildings and PrepareActiveSkill as
 * its further callback.
 */
using System.Collections.Generic;
using System.Linq;
using President.Models.Defs;


namespace President.Models.Skills
{
	/// <summary>
	/// 建物を指定したレベルまで完成して、そのレベルをあげる
	/// </summary>
	[SubClass(SkillType.IMMEDIATELY_COMPLETE_AREA_BUILDINGS)]
	[StaticSerializable]
	public class ImmediatelyCompleteAreaBuildingsActiveSkill : Defs.BuildingActiveSkill, IStaticSerializable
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
			// Null or empty matchers accept any building.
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
			
			[SerializableField("count", "レベルアップする数")]
			protected XorInt m_count;
			public int count { get { return m_count; } }
		}

		public override void Invoke(UserModel user, BuildingModel building)
		{
			List<BuildingModel> targetBuildings = new List<BuildingModel>();

			if (Session.current.isTeamMulti)
			{
				// Same filters as the single-target skill: overlapping, completed, not promoting,
				// no promotion context, and a next level available.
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
			
			
			List<BuildingModel> targets = new List<BuildingModel>();
			// Removing each pick stops it from being chosen twice, and the loop ends early once
			// none remain. For example, count 3 with two candidates yields two targets. A count of
			// zero or less yields none and ends in the alert.
			for (int i = 0; i < skillParam.count; i++)
			{
				var target = UnityUtils.Choose(targetBuildings.Where(x => IsMatch(x)), null);
				if (target == null)
				{
					break;
				}
				targets.Add(target);
				targetBuildings.Remove(target);
			}

			if (targets.Count == 0)
			{
				var message = descDef.staff.notInvokableMessages[0];
				GameUI.Instance.ShowAlertDialog(message, () => { });
				building.PrepareActiveSkill();
			}
			else
			{
				PriceCheck(
					user, 
					building, 
					() => user.ImmedeitelyRankUpAreaBuildings(building, targets), 
					building.PrepareActiveSkill
				);
			}
		}
	}
}
