/*
 * Recycles stored buildings in the recycle lab. The action removes a count of one building
 * parameter from the user's storage, grants the model's recycle rewards multiplied by that count,
 * and takes back the present-box rewards from items and storage. Prepare applies these changes at
 * once and repeats the storage removal in every session tracker. Finish either rolls everything
 * back when the action failed, or records the sale and raises the notice count. The extension
 * method builds the action and runs it through the user executor.
 */
using System.Collections.Generic;
using President.Models.Defs;
using UnityEngine.SocialPlatforms.Impl;

namespace President.Models {
	[PresidentAction(ActionType.RecycleLabo_recycle)]
	[MultiPlayAction(false)]
	public class RecycleLaboRecycleAction : PresidentAction {
		[SerializableField("recycleBuildingParamId")]
		private int m_recycleBuildingParamId;
		[SerializableField("count")]
		private int m_convertCount;
		[SerializableField("ratioValue")]
		private int m_ratioValue;
		[SerializableField("toPresentBox"), Optional]
		private List<Reward> m_toPresentBox;
		[SerializableField("hash")]
		protected string m_hash = null;

		public RecycleLaboRecycleAction() {}

		/// <summary>
		/// m_model has no serialized field attribute and is set only here, so the reward lists used
		/// by AddItems and RemoveItems come from this constructor. The parameter id is looked up
		/// from the model's building id and level.
		/// </summary>
		public RecycleLaboRecycleAction(RecycleModel model,int num,List<Reward> toPresentReward, BuildingModel building) {
			m_model = model;
			m_recycleBuildingParamId = BuildingParameterDef.Get(Def<BuildingDef>.SafeGet(model.buildingId), model.level).id;
			m_toPresentBox = toPresentReward;
			m_hash = building.hash;
			m_convertCount = num;
			m_ratioValue = 0;
		}

		BuildingParameterDef def {
			get {
				return Def<BuildingParameterDef>.Get(m_recycleBuildingParamId);
			}
		}

		RecycleModel m_model;

		public override bool PrepareImpl(UserModel user) {
			// A user this action may not manage is left untouched, yet the step still reports
			// success.
			if (!IsManageable(user)) {
				return true;
			}

			user.storageBuildings.Remove(def, m_convertCount);
			AddItems(user);
			
			// Each tracker gets the same removal as the user's storage, so tracked decks stay in
			// step with it.
			ManipulateDeck(() => {
				foreach (var t in currentSession.trackers) {
					t.DeleteFromStorage(def, m_convertCount);
				}
			});
			
			currentSession.SetDirty();
			return true;
		}

		public override bool ExecuteImpl(UserModel context) {
			return true;
		}

		public override bool FinishImpl(UserModel user) {
			if (!IsManageable(user)) {
				return true;
			}

			// On failure, the buildings go back into storage and RemoveItems subtracts what
			// AddItems granted.
			if (failed) {
				user.storageBuildings.Add(def, m_convertCount, false, true);
				RemoveItems(user);
				currentSession.SetDirty();
			} else {
				user.session.events.StorageBuildingSell(def.building);
				// The notice count grows by one per present-box reward, whatever its amount.
				user.notice += m_toPresentBox.Count;
				user.SetDirty();
			}

			return true;
		}

		void AddItems(UserModel user) {
			List<Reward> items = m_model.recycleItems;
			// Each reward is multiplied by the convert count. For example, a coin reward of 100
			// with a count of 3 adds 300 coin. Metal-bar items are skipped in multiplayer, battle
			// points are granted only outside multiplayer, and a reward matching no case is
			// ignored.
			foreach (Reward reward in items) {
				CoinReward cr = reward as CoinReward;
				if (cr != null) {
					user.coin += cr.GetAmount(user) * m_convertCount;
					continue;
				}
				ItemReward ir = reward as ItemReward;
				if (ir != null&&
					!(Session.current.isMulti && reward.IsMetalBar())) {
					user.items.Add(ir.item, (uint)(ir.GetAmount(user)*m_convertCount));
					continue;
				}
				BattlePointReward bpr = reward as BattlePointReward;
				if (bpr != null&&!Session.current.isMulti) {
					user.battlePoint += bpr.GetAmount(user)*m_convertCount;
					continue;
				}

				BuildingReward br = reward as BuildingReward;
				if (br != null) {
					user.storageBuildings.Add(br.building, br.GetAmount(user) * m_convertCount,true,true);
					continue;
				}
			}

			// Present-box rewards are not multiplied by the count. Items are paid out and
			// buildings removed, one amount each.
			foreach (Reward reward in m_toPresentBox) {
				ItemReward ir = reward as ItemReward;
				if (ir != null &&
					!(Session.current.isMulti && reward.IsMetalBar())) {
					user.items.Pay(new List<ItemModel>() { new ItemModel(ir.item, ir.GetAmount(user)) });
					continue;
				}
				BuildingReward br = reward as BuildingReward;
				if (br != null) {
					user.storageBuildings.Remove(br.building, br.GetAmount(user));
				}
			}
			currentSession.SetDirty();
		}

		void RemoveItems(UserModel user) {
			List<Reward> items = m_model.recycleItems;
			// The type checks and multiplayer conditions match AddItems one for one, so the
			// rollback subtracts exactly the kinds of reward that were added.
			foreach (Reward reward in items) {
				CoinReward cr = reward as CoinReward;
				if (cr != null) {
					user.coin -= cr.GetAmount(user) * m_convertCount;
					continue;
				}
				ItemReward ir = reward as ItemReward;
				if (ir != null &&
					!(Session.current.isMulti && reward.IsMetalBar())) {
					user.items.Pay(new List<ItemModel>() {new ItemModel(ir.item, ir.GetAmount(user)*m_convertCount)});
					continue;
				}
				BattlePointReward bpr = reward as BattlePointReward;
				if (bpr != null&&!Session.current.isMulti) {
					user.battlePoint -= bpr.GetAmount(user) * m_convertCount;
					continue;
				}
				
				BuildingReward br = reward as BuildingReward;
				if (br != null) {
					user.storageBuildings.Remove(br.building, br.GetAmount(user) * m_convertCount);
					continue;
				}
			}

			// This reverses the present-box step of AddItems, adding back the items and buildings
			// taken there.
			foreach (Reward reward in m_toPresentBox) {
				ItemReward ir = reward as ItemReward;
				if (ir != null &&
					!(Session.current.isMulti && reward.IsMetalBar())) {
					user.items.Add(ir.item, (uint)ir.GetAmount(user));
					continue;
				}
				BuildingReward br = reward as BuildingReward;
				if (br != null) {
					user.storageBuildings.Add(br.building, br.GetAmount(user), true, true);
				}
			}
			currentSession.SetDirty();
		}
	}

	static class RecycleLaboRecycleActionExtensions {
		/// <summary>
		/// The executor returns the action after running it.
		/// </summary>
		public static RecycleLaboRecycleAction Recycle(this IHasUserExecutor user, RecycleModel model, int num, List<Reward> toPresentReward, BuildingModel building) {
			var action = new RecycleLaboRecycleAction(model, num,toPresentReward, building);
			return UserActionExecutions.Execute(user, action);
		}
	}
}
