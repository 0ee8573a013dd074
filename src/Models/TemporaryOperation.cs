/*
 * Applies a temporary change to game state and later undoes it. Prepare makes the change and
 * Dispose restores it, and IDisposable lets a using block pair the two. Building operations push
 * themselves onto a shared static stack in Prepare and pop in Dispose, so isActive is true while
 * any is prepared and they must be disposed in reverse order. Build adds a new building, Move
 * shifts buildings and later restores their recorded positions and rotations, and Population swaps
 * in an empty population. Each Prepare and Dispose refreshes CachedValueManager.defaultManager,
 * and TemporaryVisitorList keeps a visitor list updated from multiplayer messages until Discard.
 */
using President.Models;
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

using Packet = System.Collections.Generic.Dictionary<string, object>;
using System;
using President.Models.Defs;

namespace  President.Models
{
	public abstract class TemporaryOperation : IDisposable
	{
		/// <summary>
		/// Static, so all building operations share one stack; PopulationTemporaryOperation never
		/// touches it.
		/// </summary>
		public static Stack<BuildingsTemporaryOperation> stack = new Stack<BuildingsTemporaryOperation>();
		public static bool isActive { get { return stack.Count > 0; } }
		
		protected TemporaryOperation(){
		}
		
		public abstract void Prepare();
		public abstract void Dispose();
	}

	public abstract class BuildingsTemporaryOperation : TemporaryOperation
	{
		protected Buildings m_buildings;
		protected UserModel m_user;
		public abstract BuildingModel model { get; }

		protected BuildingsTemporaryOperation(Buildings buildings, UserModel user)
		{
			m_buildings = buildings;
			m_user = user;
		}
	}

	public class BuildTemporaryOperation : BuildingsTemporaryOperation
	{
		private BuildingParameterDef m_param;
		private Vector2 m_pos;
		private bool m_rot;
		private BuildingModel m_newModel;
		
		public BuildTemporaryOperation(Buildings buildings, UserModel user, BuildingParameterDef param, Vector2 pos, bool rot)
			: base(buildings, user)
		{
			m_param = param;
			m_pos = pos;
			m_rot = rot;
		}
		
		public override BuildingModel model { get { return m_newModel; } }

		/// <summary>
		/// Peek throws InvalidOperationException on an empty stack, so check isActive before
		/// reading this.
		/// </summary>
		public static BuildingModel currentBuilding { get { return stack.Peek().model; } }
		
		public override void Prepare ()
		{
			CachedValueManager.defaultManager.Update();
			stack.Push(this);
			// The position is cast to int, which truncates toward zero; for example, (3.7, 2.2)
			// becomes (3, 2).
			m_newModel = new BuildingModel(m_param, (int)m_pos.x, (int)m_pos.y, m_rot, "HOGE", (Users.Ref)m_user, 0);
			m_newModel.completed = true;
			m_buildings.Manage(m_newModel);
			m_buildings.AddWeak(m_newModel);
		}
		
		public override void Dispose ()
		{
			// Undoes Prepare in reverse: the weak entry is removed before unmanaging, then the
			// cache refreshes after the building is gone so cached values reflect the restored
			// state.
			m_buildings.RemoveWeak(m_newModel);
			m_buildings.Unmanage(m_newModel);
			stack.Pop();
			CachedValueManager.defaultManager.Update();
		}
	}

	public class MoveTemporaryOperation : BuildingsTemporaryOperation
	{
		private List<IBuildingMoving> m_buildingMovings;
		/// <summary>
		/// Keyed by the same IBuildingMoving instances held in the list, which Dispose uses to look
		/// the old values back up.
		/// </summary>
		private Dictionary<IBuildingMoving, bool> m_lastRotations = new Dictionary<IBuildingMoving, bool>();
		private Dictionary<IBuildingMoving, Vector2> m_lastPositions = new Dictionary<IBuildingMoving, Vector2>();
		
		public MoveTemporaryOperation(Buildings buildings, UserModel user, IEnumerable<IBuildingMoving> movings)
			: base(buildings, user)
		{
			m_buildingMovings = movings.ToList();
		}
		
		public override BuildingModel model
		{
			// First throws on an empty list, so at least one moving must be supplied.
			get { return m_buildingMovings.First().source; }
		}
		
		public override void Prepare()
		{
			CachedValueManager.defaultManager.Update();
			stack.Push(this);
			
			// Positions and rotations are recorded before any Modify, because Dispose relies on
			// these saved values to put each building back.
			m_buildingMovings.ForEach(x =>
			{
				m_lastPositions[x] = x.source.pos;
				m_lastRotations[x] = x.source.rotation;
			});
			
			// All buildings are unmanaged before any is modified, and all are modified before any
			// is managed again; Dispose repeats the same three passes.
			m_buildingMovings.ForEach(x => m_buildings.Unmanage(x.source));
			m_buildingMovings.ForEach(x =>
			{
				x.source.Modify(x.pos, x.rotation, true);
			});
			m_buildingMovings.ForEach(x => m_buildings.Manage(x.source));
		}

		public override void Dispose()
		{
			m_buildingMovings.ForEach(x => m_buildings.Unmanage(x.source));
			m_buildingMovings.ForEach(x => x.source.Modify(m_lastPositions[x], m_lastRotations[x], true));
			m_buildingMovings.ForEach(x => m_buildings.Manage(x.source));

			stack.Pop();
			CachedValueManager.defaultManager.Update();
		}
	}

	public class PopulationTemporaryOperation : TemporaryOperation
	{
		private Population m_lastPopulation;
		private UserModel m_user;

		public PopulationTemporaryOperation(UserModel user)
		{
			m_user = user;
		}

		public override void Prepare()
		{
			CachedValueManager.defaultManager.Update();
			// Keeps the same population object, so Dispose puts back that exact instance.
			m_lastPopulation = m_user.population;
			m_user.SetPopulation(new Population());
		}

		public override void Dispose()
		{
			m_user.SetPopulation(m_lastPopulation);
			CachedValueManager.defaultManager.Update();
		}
	}

	/// <summary>
	/// The constructor subscribes to the multiplayer manager singleton, and only Discard
	/// unsubscribes. Until then, the event holds a reference to this object and keeps updating it.
	/// </summary>
	public class TemporaryVisitorList
	{
		private List<VisitorModel> m_visitorModels;

		public TemporaryVisitorList(List<VisitorModel> initialVisitors)
		{
			// Stores the caller's list itself, so RemoveVisitor's RemoveAll also changes that list
			// until UpdateVisitors replaces it.
			m_visitorModels = initialVisitors;
			SingletonBehaviour<Networking.MultiPlayManager>.Instance.OnReceiveMsg += OnReceiveMsg;
		}

		public List<VisitorModel> visitorModels { get { return m_visitorModels; } }

		public void ApplyVisitors()
		{
			// Pushes the current list to the session but stays subscribed; call Discard separately
			// when done.
			Session.current.UpdateVisitorStatus(m_visitorModels);
		}

		public void Discard()
		{
			SingletonBehaviour<Networking.MultiPlayManager>.Instance.OnReceiveMsg -= OnReceiveMsg;
		}

		private void OnReceiveMsg(Networking.Msg _msg)
		{
			// Each Dispatch call is given a handler for one message type: a room message replaces
			// the whole list, and a leave message removes entries by user id.
			_msg.Dispatch<Networking.SocialRoomMsg>(msg => UpdateVisitors(msg.visitors));
			_msg.Dispatch<Networking.SocialLeaveRoomMsg>(msg => RemoveVisitor(msg.leftUserId));
		}

		private void UpdateVisitors(List<VisitorModel> visitors)
		{
			this.m_visitorModels = visitors;
		}

		private void RemoveVisitor(int userId)
		{
			this.m_visitorModels.RemoveAll(x => x.id == userId);
		}
	}
}
