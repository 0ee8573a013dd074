/*
 * Runs a building's active skill that completes the happenings on a list of buildings at once.
 * Each target is stored as a reference plus its version, and execution drops any reference that no
 * longer resolves. When the user is manageable, the completion runs in a callback sent with the
 * skill invocation event. That callback locks input, merges, shows and grants the rewards, and
 * recalculates population. The second callback takes the session action lock, and the first
 * callback releases it. Otherwise the happenings are completed directly, with no rewards granted.
 */
using System.Linq;

namespace President.Models
{
	/// <summary>
	/// 一掃スキル
	/// </summary>
	[PresidentActionAttribute(ActionType.BuildingSkill_solveAllHappening)]
	[MultiPlayActionAttribute(true)]
	public class SolveAllHappeningAction : ActiveSkillAction
	{
		[SerializableField("canSolveHappeningBuildingHashList")]
		protected System.Collections.Generic.List<SetBuildingData> m_canSolveHappeningBuildingHashList;

		/// <summary>
		/// Payload for the all-rewards event: the staff effect file, the merged rewards and the
		/// completion title.
		/// </summary>
		public class RescueAllHappeningData
		{
			string m_fileName;
			System.Collections.Generic.List<Reward> m_rewards;
			string m_completeTitle;
			public string fileName { get { return m_fileName; } set { m_fileName = value; } }
			public System.Collections.Generic.List<Reward> rewards { get { return m_rewards; } set { m_rewards = value; } }
			public string completeTitle { get { return m_completeTitle; } set { m_completeTitle = value; } }

			public RescueAllHappeningData(string fileName, System.Collections.Generic.List<Reward> rewards, string completeTitle)
			{
				m_fileName = fileName;
				m_rewards = rewards;
				m_completeTitle = completeTitle;
			}
		}

		public class SetBuildingData
		{
			[SerializableField("buildingHash")]
			protected CollectionManager<BuildingModel>.Ref m_buildingHash;

			[SerializableField("version")]
			protected XorInt m_version;

			public SetBuildingData()
			{
			}

			public SetBuildingData(CollectionManager<BuildingModel>.Ref bHash, XorInt version)
			{
				m_buildingHash = bHash;
				m_version = version;
			}

			public CollectionManager<BuildingModel>.Ref buildingRef { get { return m_buildingHash; } }
		}

		private string fileName;

		public SolveAllHappeningAction()
		{
		}

		public SolveAllHappeningAction(BuildingModel building, System.Collections.Generic.List<BuildingModel> canSolveHappeningBuildingLists)
			: base(building)
		{
			m_canSolveHappeningBuildingHashList = canSolveHappeningBuildingLists.Select(
				x => new SetBuildingData(
					new CollectionManager<BuildingModel>.Ref(x), x.version
				)
			).ToList();
		}

		/// <summary>
		/// Always succeeds; targets are filtered only when their references are resolved during
		/// execution.
		/// </summary>
		public override bool PrepareImpl(UserModel user)
		{
			return true;
		}

		public override bool ExecuteImpl(UserModel user)
		{
			var targetBuilding = GetValue(user.buildings);
			var originalParam = targetBuilding.activeSkill as Skills.SolveAllHappeningActiveSkill;
			var targetBuildings = new System.Collections.Generic.List<BuildingModel>();
			foreach (var p in m_canSolveHappeningBuildingHashList)
			{
				// A null result means the building no longer resolves, so it is skipped instead of
				// failing the action.
				var targetBuilding_ = p.buildingRef.GetValue(user.buildings);;
				if (targetBuilding_ != null)
				{
					targetBuildings.Add(targetBuilding_);
				}
			}

			if (IsManageable(user))
			{
				user.Emit(UserModel.EventType.SKILL_INVOKE, new Grid.SkillInvokeContext(
					targetBuilding,
					targetBuildings,
					() =>
					{
						// Grid and UI input stay locked while the completions run and are unlocked
						// near the end of this callback.
						Grid.GridInput.Instance.locker.Lock();
						GameUI.Instance.LockInput();
						System.Collections.Generic.List<Reward> rewards = new System.Collections.Generic.List<Reward>();
						foreach (var targetBuilding_ in targetBuildings)
						{
							user.Emit(UserModel.EventType.TROUBLE_END, targetBuilding_);
							using (user.buildings.Modify(targetBuilding_, true, BuildingModel.EventType.HAPPENING_COMPLETE))
							{
								rewards.AddRange(targetBuilding_.happening.rewards);
								targetBuilding_.CompleteHappening();
								user.population.changedBuildings.AddRange(
									targetBuilding_.GetInfluencedBuildings(BuildingModel.EventType.NONE)
								);
							}
						}

						// Rewards are merged once, so the display and the grant use the same
						// combined list. The display is skipped in multiplayer sessions.
						System.Collections.Generic.List<Reward> munedRewards = rewards.mergeReward();
						if (!Session.current.isMulti && IsManageable(user))
						{
							user.Emit(UserModel.EventType.TROUBLE_ALL_REWARD, new RescueAllHappeningData(
								originalParam.descDef.staff.effectFileName,
								munedRewards,
								originalParam.skillParam.completeTitle
							));
						}

						user.GetRewards(munedRewards, false);

						Grid.GridInput.Instance.locker.Unlock();
						GameUI.Instance.UnlockInput();
						// Releases the session action lock taken by the second callback.
						Session.current.ActionUnlock();
						user.RecalculatePopulation();
						Session.current.UpdateAreaPeople(true);
					},
					() =>
					{
						Session.current.ActionLock();
					}
				));
			}
			else
			{
				// Completes the same happenings and updates population, but collects and grants no
				// rewards. TROUBLE_END is emitted on self instead of the user.
				foreach (var targetBuilding_ in targetBuildings)
				{
					using (user.buildings.Modify(targetBuilding_, true, BuildingModel.EventType.HAPPENING_COMPLETE))
					{
						self.Emit(UserModel.EventType.TROUBLE_END, targetBuilding_);
						targetBuilding_.CompleteHappening();
						user.population.changedBuildings.AddRange(
							targetBuilding_.GetInfluencedBuildings(BuildingModel.EventType.NONE)
						);
					}
				}
				user.RecalculatePopulation();
				Session.current.UpdateAreaPeople(true);
			}
			return true;
		}
	}

	static class SolveAllHappeningActionExtensions
	{
		public static SolveAllHappeningAction GetSolveAllHappeningActiveSkill(
			this IHasUserExecutor user,
			BuildingModel model,
			System.Collections.Generic.List<BuildingModel> canSolveHappeningBuildingLists
		){
			SolveAllHappeningAction action = new SolveAllHappeningAction(model, canSolveHappeningBuildingLists);
			// Returns the constructed action itself, not the value Execute returns.
			UserActionExecutions.Execute(user, action);
			return action;
		}
	}
}
