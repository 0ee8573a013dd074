/*
 * Holds the drum mini-game's state for its panel: the tap count, play flags, start time, and
 * derived values such as the time bar scale and the reward view model. All of these are read from
 * the building's DrumGameActiveSkill, or from a default one when the building's skill is another
 * type. OnSelect and OnClose start as empty lambdas, so invoking them with no subscriber does
 * nothing.
 */
using System;
using President;
using President.Models;
using President.ViewModels;
using President.Models.Skills;
using UnityEngine;

namespace President.App.MainStates
{
	public class DrumGameViewModel : ViewModel
	{
		public Command OnSelect = ()=>{};
		public Command OnClose = ()=>{};
		BuildingModel m_building;
		DrumGameActiveSkill m_skill;
		static Command chx;
		static Command chy;
		public DateTime startTime = DateTime.MaxValue;
		
		public DrumGameViewModel(BuildingModel building)
		{
			m_building = building;
			m_skill = (m_building.activeSkill as DrumGameActiveSkill) ?? new DrumGameActiveSkill();
		}
		
		public TimeSpan skillTime
		{
			get{
				return m_skill.skillParam.time;
			}
		}

		public Vector3 timebarScale{
			get{
				if(startTime == DateTime.MaxValue)
					return Vector2.one;
				var totalTime = m_skill.skillParam.time;
				var progress = TimeProvider.time - startTime;
				if(totalTime < progress)
					return Vector3.zero;
				// With a 10-second skill time and 4 seconds elapsed, the bar scale is 0.6. Before
				// startTime is set the bar stays full, and after the time runs out it is zero.
				var progressRate = 1.0 - (progress.TotalSeconds / totalTime.TotalSeconds);
				return new Vector3((float)progressRate,1,1);
			}
		}

		public string mob
		{
			get{return m_skill.skillParam.mob;}
		}

		public SpriteRepresentation staff{
			get{return m_building.activeSkill.descDef.staff.tallImage;}
		}

		public int tapNum{get;set;}



		protected void OnTap()
		{
			if(tapStart)
			{
				tapNum+=1;
				tapNum = Mathf.Clamp(tapNum,1,m_skill.skillParam.max);
				OnSelect();
			}
		}


		public bool tapStart{get;set;}
		public bool isPlaying{get;set;}
		public bool isResult{get;set;}

		public ViewModel reward{
			get{
				var rev = m_skill.skillParam.reward;
				return new MissionRewardViewModel(rev);
			}
		}
	}
}
