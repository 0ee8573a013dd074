/*
 * When a boosting building's skill fires, this action boosts the active skill of nearby buildings
 * whose own skill cannot be invoked yet. PrepareImpl picks the targets through
 * GetBoostActiveSkillTargetBuilding and stores only references to them. ExecuteImpl turns those
 * references back into buildings and applies BoostActiveSkill to each one. When IsManageable
 * holds, the boost goes out with the SKILL_INVOKE event, in a callback that also unlocks the
 * session's actions, next to a second callback that locks them. Otherwise the boost is applied at
 * once.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using President.Grid;
using President.Models.Skills;

namespace President.Models
{
    [MultiPlayAction(true)]
    [PresidentAction(ActionType.BuildingSkill_boostActiveSkillCoolTime)]
    public class BoostActiveSkillCoolTimeAction : ActiveSkillAction
    {
        /// <summary>
        /// Holds references rather than models, so the list can be serialized and looked up again
        /// in user.buildings at execution time. The field starts empty, so a default-constructed
        /// action boosts nothing.
        /// </summary>
        [SerializableField("boostSkillBuildings", "スキルブーストされる建物ハッシュ")]
        protected List<CollectionManager<BuildingModel>.Ref> m_boostSkillBuildings = new List<CollectionManager<BuildingModel>.Ref>();

        public BoostActiveSkillCoolTimeAction() : base()
        {
        }

        public BoostActiveSkillCoolTimeAction(BuildingModel building) : base(building)
        {
        }

        public override bool PrepareImpl(UserModel user)
        {
            BuildingModel model = this.GetValue(user.buildings);

            var boostTargetBuildings = user.GetBoostActiveSkillTargetBuilding(model).ToList();

            if (!boostTargetBuildings.Any())
            {
                // With no targets the list stays empty and preparation still succeeds. ExecuteImpl
                // then boosts nothing but still emits and marks the user dirty.
                return true;
            }

            m_boostSkillBuildings = boostTargetBuildings.Select(x => new CollectionManager<BuildingModel>.Ref(x)).ToList();

            return true;
        }

        public override bool ExecuteImpl(UserModel user)
        {
            var building = this.GetValue(user.buildings);

            // A reference whose building no longer resolves is dropped, so buildings removed
            // between preparation and execution are skipped.
            var targetBuildings = m_boostSkillBuildings.Select(b =>
                    b.GetValue(user.buildings)
                )
                .Where(x => x != null).ToList();

            if (IsManageable(user))
            {
                user.Emit(UserModel.EventType.SKILL_INVOKE,
                    new SkillInvokeContext(building, targetBuildings,
                        () => {
                            foreach (var buildingModel in targetBuildings) {
                                buildingModel.BoostActiveSkill();
                            };

                            Session.current.ActionUnlock();
                        },
                        () => {
                            Session.current.ActionLock();
                        }
                    )
                );
            }
            else
            {
                foreach (var buildingModel in targetBuildings)
                {
                    buildingModel.BoostActiveSkill();
                }
            }

            // The user is marked dirty in both branches, even when the boost itself waits inside
            // the event callback.
            Session.current.user.SetDirty();

            return true;
        }
    }
}
