/*
 * Shortens the active-skill wait of several buildings in two phases. PrepareImpl works out, for
 * each target building, an invoke time moved earlier by the skill's time parameter and keeps the
 * pairs in a serialized list. ExecuteImpl then applies those stored times to the buildings it can
 * still find and may emit one skill-invoke event for them.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using President.Models;

namespace President.Models
{
	[PresidentAction(ActionType.BuildingSkill_boostActiveSkillCoolTimePartial)]
	[MultiPlayAction(true)]
	public class BoostActiveSkillCoolTimePartialAction : ActiveSkillAction
	{
		/// <summary>
		/// Pairs a target building reference with the invoke time computed for it, so execution
		/// applies the prepared value rather than recomputing it.
		/// </summary>
		public class SetBuildingData
		{
			[SerializableField("buildingHash")]
			protected CollectionManager<BuildingModel>.Ref m_buildingHash;
			[SerializableField("setTime", "時短後の時間")]
			protected DateTime m_setTime;
			
			public SetBuildingData(){}

			public SetBuildingData(CollectionManager<BuildingModel>.Ref bHash, DateTime sTime)
			{
				m_buildingHash = bHash;
				m_setTime = sTime;
			}

			public CollectionManager<BuildingModel>.Ref buildingRef
			{
				get { return m_buildingHash; }
			}

			public DateTime setTime
			{
				get { return m_setTime; }
			}
		}
		[SerializableField("boostSkillBuildings", "スキルブーストされる建物ハッシュ")]
		protected List<SetBuildingData> m_boostSkillBuildings = new List<SetBuildingData>();

		public BoostActiveSkillCoolTimePartialAction(){}
		public BoostActiveSkillCoolTimePartialAction(BuildingModel building) : base(building){}
		
		public override bool PrepareImpl(UserModel user)
		{
			BuildingModel building = GetValue(user.buildings);
			var skill = building.activeSkill as Models.Skills.BoostActiveSkillCoolTimePartial;
			// When the building's skill is some other kind, preparation still succeeds but leaves
			// the target list as it was, so execution changes no building.
			if(skill == null)
				return true;

			TimeSpan cost = skill.skillParam.time;
			
			// Example: a target due at 12:00 with a 10-minute skill time gets 11:50.
			m_boostSkillBuildings = BoostActiveSkillCoolTimeActionExtensions.GetBoostActiveSkillTargetBuilding(user, building)
				.Select(x => new SetBuildingData(new CollectionManager<BuildingModel>.Ref(x), x.activeSkillInvokeAt.Subtract(cost)))
				.ToList();
			return true;
		}

		public override bool ExecuteImpl(UserModel user)
		{
			BuildingModel building = GetValue(user.buildings);

			List<BuildingModel> boostBuildings = new List<BuildingModel>();
			foreach(var buildingData in m_boostSkillBuildings)
			{
				BuildingModel targetBuilding = buildingData.buildingRef.GetValue(user.buildings);
				// Targets that no longer resolve are skipped and are also left out of the event.
				if(targetBuilding == null) continue;
				boostBuildings.Add(targetBuilding);

				targetBuilding.FasterActiveSkill(buildingData.setTime);
			}

			if(IsManageable(user))
			{
				user.Emit(
					UserModel.EventType.SKILL_INVOKE,
					new Grid.SkillInvokeContext(building, boostBuildings, null, null)
					);
			}

			Session.current.user.SetDirty(false, false);

			return true;
		}
	}
}
