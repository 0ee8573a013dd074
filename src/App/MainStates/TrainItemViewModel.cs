/*
 * Wraps one TrainDef as a list entry for a station screen, exposing its icon, name, formatted
 * stats and skill flags. Selecting it hands the definition to the parent, and the shown and
 * selected flags compare ids with the parent's trains.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using President.Models.Defs;
using President.ViewModels;

namespace President.App.MainStates
{
	public class TrainItemViewModel : ViewModel
	{
		protected TrainDef m_def;
		private BuildingStationViewModel m_parent;
		
		public TrainItemViewModel(TrainDef train, BuildingStationViewModel parent):base(parent)
		{
			this.m_def = train;
			this.m_parent = parent;
		}

		public void OnSelect()
		{
			this.m_parent.Select (this.m_def);
		}

		public string character
		{
			get{ return this.m_def.leadChara; }
		}
		
		public Vector3 position
		{
			get{ return Vector3.zero; }
		}
		
		public Vector3 scale
		{
			get{ return Vector3.one; }
		}
		
		public SpriteRepresentation image
		{
			get { return m_def.item.icon; }
		}

		public bool takeable 
		{
			get { return true; }
		}

		public bool showing
		{
			// Matches by id, so a separate definition object with the same id still counts as
			// shown.
			get { return m_parent.showing.id == m_def.id; }
		}

		public bool selected
		{ 
			get { return m_parent.current.id == m_def.id; }
		}

		public string name
		{
			get { return m_def.item.name; }
		}
		
		public string speed
		{
			get { return m_def.speed + "km/h"; }
		}
		
		public string capacity
		{
			get { return m_def.capacity + "t"; }
		}

		public int maxSpeed
		{
			// Scans every TrainDef on each read; speeds 80 and 120 give 120, the top of the range
			// curSpeed is compared against.
			get { return Def<TrainDef>.GetAll().Max(t => t.speed); }
		}

		public int curSpeed
		{
			get { return m_def.speed; }
		}

		public int maxCapacity
		{
			get { return Def<TrainDef>.GetAll().Max(t => t.capacity); }
		}

		public int curCapacity
		{
			get { return m_def.capacity; }
		}

		public List<string> passiveskillDescs
		{
			get 
			{ 
				// A null skill list yields an empty list.
				return (m_def.passiveSkills ?? new List<TrainPassiveSkill>()).Select(p => p.description).ToList(); 
			}
		}

		public IEnumerable<bool> hasSkills
		{
			get 
			{ 
				// Always yields ten flags; three skills give three true, then seven false.
				for (int i = 0; i < 10; i++)
				{
					yield return m_def.passiveSkills != null && m_def.passiveSkills.Count > i;
				}
			}
		}
	}
}
