/*
 * Carries what one skill invocation needs: the invoking building, its targets, the staff shown,
 * camera movement settings and callbacks for the prepare and complete stages. Prepare and Complete
 * simply raise those callbacks. DefenseSkillInvokeContext starts with an empty target list, sets
 * its staff directly and turns off the cut-in effect.
 */
using System;
using System.Collections.Generic;
using President.Models;
using UnityEngine;
using President.Models.Defs;

using System.Linq;

namespace President.Grid
{
	public class SkillInvokeContext
	{
		protected BuildingModel m_invokeBuilding;
		protected List<BuildingModel> m_targetBuildings;

		/// <summary>
		/// The empty defaults mean Prepare and Complete are safe to call with no callbacks added;
		/// the constructor's callbacks are added to them.
		/// </summary>
		public System.Action OnComplete = () => { };
		public System.Action OnPrepare = () => { };

		public TimeSpan time;
		public CoinReward coinReward;
		public float cameraTime;
		public float invokeTime;
		public Vector2 cameraPos;

		protected StaffDef m_staff;

		public SkillInvokeContext(BuildingModel building, List<BuildingModel> targets = null, Action complete = null, Action prepare = null)
		{
			m_invokeBuilding = building;
			m_targetBuildings = targets;
			
			// Staff comes from the invoker's active skill when it has one, otherwise it stays
			// null.
			if (invokeBuilding.activeSkill != null)
				this.m_staff = invokeBuilding.activeSkill.descDef.staff;

			if (prepare != null)
			{
				OnPrepare += prepare;
			}
			if (complete != null)
			{
				OnComplete += complete;
			}
		}

		public BuildingModel invokeBuilding
		{
			get
			{
				return m_invokeBuilding;
			}
		}

		public List<BuildingModel> targetBuildings
		{
			get
			{
				return m_targetBuildings;
			}
		}

		public StaffDef staff
		{
			get
			{
				return m_staff;
			}
		}

		/// <summary>
		/// The skill that is used and its level: the invoker's active skill at the invoker's level.
		/// </summary>
		public SkillEntry skillEntry
		{
			get
			{
				// A new entry is built on each read, so it reflects the building's current skill
				// and level.
				return new SkillEntry(invokeBuilding.activeSkill, invokeBuilding.level);
			}
		}

		public class SkillEntry
		{
			public SkillEntry(BuildingActiveSkill skill, int level)
			{
				this.skill = skill;
				this.level = level;
			}

			public BuildingActiveSkill skill { get; private set; }
			public int level { get; private set; }
		}

		public virtual bool showCutInEffect
		{
			get { return true; }
		}

		public void SetCameraMove(float moveTime, Vector2 pos, float invoke)
		{
			cameraTime = moveTime;
			cameraPos = pos;
			invokeTime = invoke;
		}

		public void Prepare()
		{
			OnPrepare();
		}
		
		public void Complete()
		{
			OnComplete();
		}

		public override string ToString()
		{
			// Null or empty target lists print as an empty string.
			string targetIds = !targetBuildings.IsNullOrEmpty()
				? string.Join(",", targetBuildings.Select(x => x.ToString()).ToArray())
				: string.Empty;
			return string.Format ("[SkillInvokeContext: invokeBuilding={0}, targetBuildings={1}, staff={2}]", invokeBuilding, targetIds, staff);
		}
	}

	public class DefenseSkillInvokeContext : SkillInvokeContext
	{
		public DefenseSkillInvokeContext(BuildingModel building, StaffDef staff) : base(building, new List<BuildingModel>())
		{
			// Set after the base constructor, so it replaces any staff taken from the building's
			// active skill.
			m_staff = staff;
		}

		public override bool showCutInEffect
		{
			get
			{
				return false;
			}
		}
	}
}
