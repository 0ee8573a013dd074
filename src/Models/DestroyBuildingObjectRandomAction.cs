/*
 * Runs the skill that clears a building or a map object. The constructor records the target as
 * either a blank object id or a user building hash. ExecuteImpl looks up whichever targets still
 * exist. For a controllable user, removal is deferred to a skill-invoke context that also updates
 * missions and grants delete rewards. Other users have their targets removed at once with no
 * missions or rewards.
 */
using System.Collections.Generic;
using System.Linq;

namespace President.Models
{
    [MultiPlayAction(true)]
    [PresidentAction(ActionType.BuildingSkill_destroyRandomBuildings)]
    public class DestroyBuildingObjectRandomAction : ActiveSkillAction
    {
        [SerializableField("areaBuildingObjectIds")]
        protected List<int> m_areaBuildingObjectId = new List<int>();
        [SerializableField("buildings")]
        protected List<string> m_userBuildings = new List<string>();

        public DestroyBuildingObjectRandomAction()
        {
        }

        public DestroyBuildingObjectRandomAction(BuildingModel building, BuildingModel destroyBuilding)
            : base(building)
        {
            // Blank buildings are stored by id, and every other building by hash. Each constructor
            // call fills exactly one of the two lists with one entry.
            var model = destroyBuilding as BlankBuildingModel;

            if (model == null) {
                m_userBuildings.Add(destroyBuilding.hash);
            } else {
                m_areaBuildingObjectId.Add(model.id);
            }
        }

        public override bool PrepareImpl(UserModel user)
        {
            return true;
        }

        public override bool ExecuteImpl(UserModel user)
        {
            var building = GetValue(user.buildings);
            var skill = building.activeSkill as President.Models.Skills.DestroyBuildingObjectRandom;
            // Falls back to 300 ms when the building's skill is not this type.
            int removeTime = skill != null ? skill.skillParam.removeTime : 300;
            // Ids or hashes that no longer resolve are dropped, so targets can be empty.
            var areaObjects = m_areaBuildingObjectId.Select(objid => RetrieveBlankBuilding(objid, user.buildings)).Where(obj => obj != null).ToList();
            var userObjects = m_userBuildings.Select(bhash => user.buildings.GetByHash(bhash)).Where(build => build != null).ToList();
            var targets = areaObjects.Concat(userObjects).ToList();
            var activeSkillAction = GetValue(user.buildings);
            var context = new President.Grid.SkillInvokeContext(activeSkillAction, targets, () => {
                foreach (var obj in targets) {
                    if (IsManageable(user)) {
                        user.missions.RemoveObstacle(obj.def);
                        President.Models.Defs.BuildingDeleteRewardDefExtension.Apply(obj, user);
                    }
                    obj.PurgeInsufficients();
                    Session.current.user.buildings.Remove(obj);
                }
            }, null);
            var firstTarget = targets.FirstOrDefault();
            if (firstTarget != null) {
                // With removeTime 300, the camera moves for 0.3 s and removal lasts 0.3 s. When
                // there are no targets, no camera move is set.
                context.SetCameraMove(removeTime / 1000.0f, firstTarget.pos, removeTime / 1000.0f);
            }
            if (IsManageable(user)) {
                user.Emit(UserModel.EventType.SKILL_INVOKE, context);
            } else {
                foreach (var obj in targets) {
                    // This path skips mission and reward updates. It only purges each target and
                    // removes it from the session user's buildings.
                    obj.PurgeInsufficients();
                    Session.current.user.buildings.Remove(obj);
                }
            }
            return true;
        }

        public BuildingModel RetrieveBlankBuilding(int id, Buildings bs)
        {
            // Only blank buildings whose definition is an object are matched. Returns the first
            // one with the given id, or null.
            return bs.Where(s => s.def.isObject).OfType<BlankBuildingModel>().Where(b => b.id == id).FirstOrDefault();
        }
    }
}
