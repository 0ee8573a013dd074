/*
 * Schedules the next active-skill balloon. It picks the available active-skill building with the
 * earliest skill time among those not already showing a balloon. Take then shows the balloon and
 * prepares the skill.
 */
using System;
using System.Linq;
using UnityEngine;
using President.Models.Defs;

namespace President.Models.Future
{
	public class ActiveSkillCalculator : ProxyableCalculator<BuildingModel>
	{
		protected override void Take (BuildingModel model)
		{
			model.IsDisplayingActiveSkillBalloon = true;
			model.PrepareActiveSkill();
		}
		
		protected override Takable<BuildingModel>.Event GetNextEvent ()
		{
			if(Session.current.isFinished)
			{
				return Takable<BuildingModel>.Never;
			}
			
			if(Session.current.isReadyForFinish)
			{
				return Takable<BuildingModel>.Never;
			}
			
			var buildings = m_user.buildings.activeSkillBuildings.GetAll();
			
			// Take sets IsDisplayingActiveSkillBalloon, which removes that building from this
			// search. Each building is therefore scheduled once until the flag is cleared.
			BuildingModel nextModel = buildings.Available().Where(x=>x.IsDisplayingActiveSkillBalloon != true).MinOrDefault(x => x.GetActiveSkillAvailableTime());
			
			if(nextModel != null)
			{
				DateTime time = nextModel.GetActiveSkillAvailableTime() < TimeProvider.time ? TimeProvider.time : nextModel.GetActiveSkillAvailableTime();
				return new Takable<BuildingModel>.Event(time, nextModel);
			}
			else
			{
				return Takable<BuildingModel>.Never;
			}
		}
	}
}
