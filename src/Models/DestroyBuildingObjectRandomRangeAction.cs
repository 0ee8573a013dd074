/*
 * Removes a set of buildings as a skill effect. The constructor splits the targets into two
 * serialized lists: blank object buildings by numeric id, and all others by hash. ExecuteImpl
 * resolves both lists against the user's buildings, dropping entries that no longer resolve. For a
 * manageable user it hands removal to a skill-invoke context with a camera move; otherwise it
 * removes the targets at once. The extension method constructs and executes the action in one
 * call.
 */
using President;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

using President.Models.Skills;

namespace President.Models
{
	[MultiPlayAction(true)]
	[PresidentAction(ActionType.BuildingSkill_destroyRandomBuildingsRange)]
	public class DestroyBuildingObjectRandomRangeAction : ActiveSkillAction
	{
		/// <summary>
		/// Blank buildings are kept by id because RetrieveBlankBuilding looks them up by id, not
		/// hash.
		/// </summary>
		[SerializableField("areaBuildingObjectIds")]
		protected List<int> m_areaBuildingObjectId = new List<int>();

		[SerializableField("buildings")]
		protected List<string> m_userBuildings = new List<string>();

		public DestroyBuildingObjectRandomRangeAction() { }

		public DestroyBuildingObjectRandomRangeAction(BuildingModel building,
													List<BuildingModel> destroyBuildings)
				: base(building)
		{
			foreach (var db in destroyBuildings)
			{
				var blankBuilding = db as BlankBuildingModel;
				if (blankBuilding == null) {
					m_userBuildings.Add(db.hash);
					continue;
				}
				m_areaBuildingObjectId.Add(blankBuilding.id);
			}
		}

		public override bool PrepareImpl(UserModel user)
		{
			// nothing...
			return true;
		}

		public override bool ExecuteImpl(UserModel user)
		{
			var building = GetValue(user.buildings);

			var skill = building.activeSkill as President.Models.Skills.DestroyBuildingObjectRandomRange;
			var removeTime = skill != null ? skill.skillParam.removeTime : 300;

			var areaBuildingObjects = m_areaBuildingObjectId.Select((int objid) => RetrieveBlankBuilding(objid, user.buildings))
										.Where(obj => obj != null).ToList();

			var userBuilding = m_userBuildings.Select(bhash => user.buildings.GetByHash(bhash))
												.Where(build => build != null).ToList();

			// Blank objects come first, then user buildings, and removal follows this order.
			var targets = areaBuildingObjects.Concat(userBuilding).ToList();

			var building1 = GetValue(user.buildings);
			var item = new President.Grid.SkillInvokeContext(building1, targets, delegate ()
			{
				foreach (var target in targets)
				{
					// Only a manageable user clears the mission obstacle and gets the delete
					// reward; purge and removal happen either way.
					if (IsManageable(user))
					{
						user.missions.RemoveObstacle(target.def);

                        President.Models.Defs.BuildingDeleteRewardDefExtension.Apply(target, user);
					}
					// Insufficiencies are purged before the building leaves the collection.
					target.PurgeInsufficients(); // Remove insufficiency
					// Removal goes through Session.current.user's buildings rather than the user
					// argument.
					Session.current.user.buildings.Remove (target);
				}

			});

			item.SetCameraMove(removeTime / 1000.0f, building.pos, removeTime / 1000.0f);
			if (IsManageable(user))
			{
				user.Emit(UserModel.EventType.SKILL_INVOKE, item);
			}
			else
			{
				// Non-manageable path: targets go at once, with no event, camera move, mission
				// update or reward.
				foreach (var target in targets)
				{
					target.PurgeInsufficients(); // Remove insufficiency
					Session.current.user.buildings.Remove (target);
				}
			}

			return true;
		}

		public BuildingModel RetrieveBlankBuilding(int id, Buildings bs)
		{
			// Matches only buildings whose def is an object and that are BlankBuildingModel with
			// this id; returns the first match or null.
			return bs.Where(s => s.def.isObject).OfType<BlankBuildingModel>().Where(b => b.id == id).FirstOrDefault();
		}
	}

	static class DestroyBuildingObjectRandomRangeActionExtensions
	{
		public static DestroyBuildingObjectRandomRangeAction GetDestroyBuildingObjectRandomRangeActiveSkill(this IHasUserExecutor user, BuildingModel building, List<BuildingModel> destroyBuildings)
		{
			return UserActionExecutions.Execute(user, new DestroyBuildingObjectRandomRangeAction(building, destroyBuildings));
		}
	}
}
