/*
 * Active skill that damages the happenings currently rescued by a building. At construction it
 * snapshots the userHappeningIds of the buildings being rescued and the skill value as an int.
 * ExecuteImpl damages each happening in the session whose id is in that list, so ids that are no
 * longer present are simply skipped. It then clears the building's skill balloon flag and marks
 * the session dirty.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using President.Models.Defs;
using President.Models.Skills;

namespace President.Models
{
	[MultiPlayAction(false),
	PresidentAction(ActionType.BuildingSkill_reduceHappeningHp)]
	public class ReduceHappeningHPAction : ActiveSkillAction
	{
		#region SHIJIMITRACEs
		public ReduceHappeningHPAction () {}

		public ReduceHappeningHPAction (BuildingModel building) : base(building)
		{
			var skill = building.activeSkill as ReduceHappeningHpSkill;
			var rescueBuildingIds = building.GetRescueBuildings();	//現在救助しているBuilding
			// The ids are captured now, so happenings that start being rescued later are not
			// included.
			m_userHappeningIds = rescueBuildingIds.Select (x => x.happening.userHappeningId).ToList ();
			// The skill parameter value is cast to int and used as the damage per happening.
			m_reduceValue = (int)skill.skillParam.value;
		}

		// 赤潮のuserHappeningIdのリスト
		[SerializableField("userHappeningIds")]
		protected List<int> m_userHappeningIds;
		[SerializableField("reduceValue")]
		protected int m_reduceValue;
		HappeningType happeningType;
		#endregion

		public override bool ExecuteImpl (UserModel user)
		{
			//処理開始時に赤潮一覧から、該当の赤潮が見つからなければ、終了
			var happenings = currentSession.happenings.Where (x => m_userHappeningIds.Contains (x.userHappeningId)).ToArray ();
			// Each matching happening is damaged once, even if its id appears twice in the list,
			// because the filter runs over the session's happenings.
			foreach (var happening in happenings) {
				happening.Damage (m_reduceValue);
			}
				
			// 処理が完了したらフラグを戻しておく
			var building = GetValue(user.buildings);
			// Cleared even when no happening matched.
			building.IsDisplayingActiveSkillBalloon = false;

			currentSession.SetDirty ();
			return true;
		}
	}
}
