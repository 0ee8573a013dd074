using System.Collections;
using UnityEngine;
using President.Models;

namespace President.Grid
{
	/// <summary>
	/// One part of a building's view (bar, balloon, effect, sound...), a component on the
	/// Building's object. The Building initializes the handlers that are capable for its model,
	/// passes each model event on to them and releases them when the view goes back to the cache.
	/// A handler that does not DispatchMultiple hears only the first of several events of one
	/// frame.
	/// </summary>
	public abstract class BuildingHandler : MonoBehaviour
	{
		protected static Logger logger = new Logger("ingame.grid.handler");

		private static readonly BuildingParameters s_blankParameters = new BuildingParameters();

		private Building m_building;

		public Building building
		{
			get { return m_building ?? (m_building = GetComponent<Building>()); }
		}

		protected GridFacade facade
		{
			get { return SingletonBehaviour<GridFacade>.Instance; }
		}

		/// <summary>
		/// The session the city shows (the current one when there is no grid).
		/// </summary>
		protected Session currentSession
		{
			get
			{
				var facade = this.facade;
				return facade != null && facade.session != null ? facade.session : Session.current;
			}
		}

		/// <summary>
		/// The handlers' prefabs and colours from the GridFacade; blank when the scene gives none.
		/// </summary>
		protected BuildingParameters parameters
		{
			get
			{
				var facade = this.facade;
				return facade != null && facade.buildingParameters != null ? facade.buildingParameters : s_blankParameters;
			}
		}

		/// <summary>
		/// True once the handler has been invalidated for its building (it then does nothing).
		/// </summary>
		public virtual bool invalidated { get { return m_invalidated; } }
		private bool m_invalidated;

		public void Invalidate()
		{
			m_invalidated = true;
		}

		/// <summary>
		/// The building belongs to the player.
		/// </summary>
		public bool isMine
		{
			get
			{
				var user = building.model.user;
				var self = Session.current.self;
				return user != null && self != null && user.IsSameUser(self);
			}
		}

		/// <summary>
		/// The building belongs to the player or to the player's team.
		/// </summary>
		public bool isMineOrTeams
		{
			get
			{
				var user = building.model.user;
				var self = Session.current.self;
				return user != null && self != null && user.IsSameUserOrTeam(self);
			}
		}

		/// <summary>
		/// The building belongs to the player, or is a shared building of the player's team.
		/// </summary>
		public bool isMineOrTeamsShared
		{
			get
			{
				var user = building.model.user;
				var self = Session.current.self;
				if (user == null || self == null)
				{
					return false;
				}
				return user.IsSameUser(self) || (building.model.def.shared && user.IsSameUserOrTeam(self));
			}
		}

		/// <summary>
		/// Whether this handler takes part for the model; one that does not is left out.
		/// </summary>
		public virtual bool IsCapableFor(IBuildingModel model)
		{
			return true;
		}

		public virtual void Initialize(IBuildingModel model)
		{
		}

		public virtual void OnUpdateBuilding(BuildingModel.Event evt)
		{
		}

		public virtual bool DispatchMultiple()
		{
			return false;
		}

		public virtual void OnTap()
		{
		}

		public void Release()
		{
			OnReleaseImpl();
			m_invalidated = false;
		}

		protected virtual void OnReleaseImpl()
		{
		}

		/// <summary>
		/// Destroys go after delay seconds (run as a coroutine).
		/// </summary>
		protected IEnumerator _Destroy(GameObject go, float delay)
		{
			yield return new WaitForSeconds(delay);
			if (go != null)
			{
				Destroy(go);
			}
		}
	}
}
