/*
 * Defines the actions that end a pending buyout: completing it, opposing it with a building skill,
 * and removing it without completion. Completion and removal look the buyout up, lock it in
 * PrepareImpl, then take it out of currentSession.buyouts, unlock it and mark the session dirty in
 * ExecuteImpl. Completion also hands the target, user and recorded promotion materials to
 * Buildings.BuyoutComplete, strips broken-building abilities from the target and recovers it.
 * Opposing leaves the buyout in the session list and routes it through BuyoutOppose.
 */
using System.Collections.Generic;
using System.Linq;

namespace President.Models
{

	#region モデル追加処理

	#region リソース不足 / リソース不足解消確認

	[PresidentAction(ActionType.Buyout_complete)]
	[MultiPlayAction(false)]
	public class FinishBuyoutAction : BuyoutAction
	{
		[SerializableField("enoughResources")]
		protected bool m_enoughResources;

		[SerializableField("materials")]
		protected List<CollectionManager<BuildingModel>.Ref> m_materials = new List<CollectionManager<BuildingModel>.Ref>();

		// ログ用
		[SerializableField("buyoutLogData")]
		[Optional]
		protected BuyoutActionLogFormatter m_buyoutLogData = BuyoutActionLogFormatter.CreateEmpty();


		// デシリアライズ用
		public FinishBuyoutAction() { }

		public FinishBuyoutAction(Buildings buildings, BuyoutBuildingModel model, bool resource, UserModel user)
			: base(buildings, model)
		{
			// The target is resolved here so that its promotion materials are captured as
			// serializable references when the action is built, not when it runs.
			var realTarget	= model.targetHash.GetValue(buildings);

			m_enoughResources	= resource;
			
			if (realTarget.toBePromoted)
			{
				m_materials = realTarget.promotion.GetMaterials(buildings)
					.References()
					.ToList();
			}

			// The log records success only when both flags hold; for example, isBuyout true with
			// resource false is logged as not succeeded.
			m_buyoutLogData = new BuyoutActionLogFormatter(model, user, model.isBuyout && enoughResources);
		}

		public bool enoughResources { get { return m_enoughResources; } }
		public BuyoutActionLogFormatter buyoutLogData { get { return m_buyoutLogData; } }


		public override bool PrepareImpl(UserModel context)
		{
			var buyout		= GetBuyout(context.buildings, currentSession.buyouts);

			Lock(buyout);

			return true;
		}


		public override bool ExecuteImpl(UserModel user)
		{
			var buyout		= GetBuyout(user.buildings, currentSession.buyouts);
			// With resources short, LessResources is applied before the buyout is removed and
			// completed, so BuyoutComplete sees the reduced state.
			if (!m_enoughResources)
			{
				buyout.LessResources();
			}
			var target		= m_target;
			var userRef		= buyout.GetUser(user.buildings);
			
			// The buyout leaves the session list before completion, while it stays locked until
			// Unlock below.
			currentSession.buyouts.Remove(buyout);
			
			// The stored material references are resolved against the current buildings and passed
			// through NotNull before the list is built.
			user.buildings.BuyoutComplete(target, userRef, buyout.isBuyout, m_materials.Values(user.buildings).NotNull().ToList());

			var isHavingBroken	= false;
			// Iterating over a ToList copy lets abilities be removed from target.abilities inside
			// the loop without changing the collection being enumerated.
			foreach (var ability in target.abilities.ToList())
			{
				var broken	= ability as BrokenBuildingAbilityModel;
				if (broken != null)
				{
					target.abilities.Remove(ability);
					isHavingBroken	= true;
				}
			}

			// Recovery runs inside the Modify scope, which is disposed before Unlock releases the
			// buyout.
			using (user.buildings.Modify(target, true, BuildingModel.EventType.NONE))
			{
				target.Recovery();
			}
			// Pairs with the Lock taken in PrepareImpl.
			Unlock(buyout);

			currentSession.SetDirty();
			
			return true;
		}
	}

	/// <summary>
	/// Only the action type attribute differs; every constructor forwards to FinishBuyoutAction
	/// unchanged.
	/// </summary>
	[MultiPlayAction(false)]
	[PresidentAction(ActionType.Buyout_completeByUser)]
	public class FinishBuyoutByUserAction : FinishBuyoutAction
	{
		public FinishBuyoutByUserAction() : base() { }
		public FinishBuyoutByUserAction(Buildings buildings, BuyoutBuildingModel model, bool resource, UserModel user) : base(buildings, model, resource, user) { }
	}

	static class FinishBuyoutActionExtensions
	{
		/// <summary>
		/// The area setting buyoutByUser decides which action type is recorded; both run the same
		/// completion logic.
		/// </summary>
		public static FinishBuyoutAction BuyoutComplete(this UserModel user, BuyoutBuildingModel model, bool resource)
		{
			FinishBuyoutAction _action;
			if(!Session.current.areaSetting.buyoutByUser)
				_action = new FinishBuyoutAction(user.buildings, model, resource, user);
			else
				_action = new FinishBuyoutByUserAction(user.buildings, model, resource, user);

			return UserActionExecutions.Execute(user, _action);
		}
	}
	#endregion

	#region 対抗買収

	[PresidentAction(ActionType.BuildingSkill_protectBuyout)]
	[MultiPlayAction(false)]
	public class OpposedBuyoutAction : ActiveSkillAction
	{
		[SerializableField("hash", "買収")]
		protected CollectionManager<BuyoutBuildingModel>.Ref m_buyout;

		// ログ用
		[SerializableField("buyoutLogData")]
		[Optional]
		protected BuyoutActionLogFormatter m_buyoutLogData = BuyoutActionLogFormatter.CreateEmpty();

		// デシリアライズ用
		public OpposedBuyoutAction() { }
		
		public OpposedBuyoutAction(BuyoutBuildingModel buyout, BuildingModel building, UserModel user)
			: base(building)
		{
			m_buyout	= new CollectionManager<BuyoutBuildingModel>.Ref(buyout);

			m_buyoutLogData = new BuyoutActionLogFormatter(buyout, user, false);
		}

		public BuyoutActionLogFormatter buyoutLogData { get { return m_buyoutLogData; } }


		/// <summary>
		/// If the referenced buyout is no longer in the session, nothing changes and the action
		/// still reports true.
		/// </summary>
		public override bool ExecuteImpl(UserModel user)
		{
			var buyout		= m_buyout.GetValue(currentSession.buyouts);
			if (buyout != null)
			{
				var target		= buyout.targetHash.GetValue(user.buildings);
				var branch		= buyout.GetBranch(user.buildings);
				var userRef		= buyout.GetUser(user.buildings);

				// The buyout's resources are reduced before BuyoutOppose receives its target,
				// branch and user.
				buyout.LessResources();

				user.buildings.BuyoutOppose(target, branch, userRef);

				var building	= GetValue(user.buildings);

				currentSession.SetDirty();
			}

			return true;
		}
	}
	
	static class OpposedBuyoutActionExtensions
	{
		public static OpposedBuyoutAction BuyoutOpposed(this UserModel user, BuyoutBuildingModel buyout, BuildingModel building)
		{
			var _action				= new OpposedBuyoutAction(buyout, building, user);

			return UserActionExecutions.Execute(user, _action);
		}
	}
	#endregion

	#region モデル除去

	[PresidentAction(ActionType.Buyout_remove)]
	[MultiPlayAction(false)]
	public class RemoveBuyoutAction : BuyoutAction
	{
		// デシリアライズ用
		public RemoveBuyoutAction() { }
		
		public RemoveBuyoutAction(Buildings buildings, BuyoutBuildingModel model) : base(buildings, model) { }

		/// <summary>
		/// Locks the buyout found by the base lookup; ExecuteImpl unlocks it after removal.
		/// </summary>
		public override bool PrepareImpl(UserModel user)
		{
			var buyout = GetBuyout(user.buildings, currentSession.buyouts);

			buyout.Lock();

			return true;
		}


		public override bool ExecuteImpl(UserModel user)
		{
			var buyout = GetBuyout(user.buildings, currentSession.buyouts);
			// A buyout that cannot be found makes the action return false instead of touching the
			// session.
			if (buyout != null)
			{
				currentSession.buyouts.Remove(buyout);
				
				buyout.Unlock();

				currentSession.SetDirty();
			}
			else
			{
				return false;
			}
			
			return true;
		}
	}
	#endregion

	#endregion
}
