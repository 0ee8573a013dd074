 /*
  * Speeds up resource collection on nearby buildings of one definition. The building constructor
  * picks the current user's buildings whose definition matches the skill's buildingDef and whose
  * area overlaps the skill building's effect area, and gives each a fresh ability hash.
  * Preparation fails when that list is empty. Execution applies HighSpeedCollect to each listed
  * building that still exists, then raises SKILL_INVOKE for the skill building.
  */
 using System.Collections.Generic;
 using System.Linq;
 using System.Xml.Serialization;
 using President.Grid;
 using President.Models.Skills;

namespace President.Models {
    /// <summary>
    /// 資源回収を高速化するスキルの効果を実際に与える。
    /// </summary>
    [PresidentAction(ActionType.BuildingSkill_highSpeedCollectCoin)]
    [MultiPlayAction(true)]
    public class HighSpeedCollectCoinAction : ActiveSkillAction {
        /// <summary>
        /// Not serialized; assigned by the building constructor, or resolved from the building on execution.
        /// </summary>
        HighSpeedCollectCoinSkill skill;

        [Optional]
        [SerializableField("buildingHashes")]
        public List<SetBuildingAbility> highSpeedCollectBuildingList = new List<SetBuildingAbility>();

        public HighSpeedCollectCoinAction() {
            // デシリアライズ用コンストラクタ
        }

        public HighSpeedCollectCoinAction(BuildingModel building) : base(building) {
            skill = building.activeSkill as HighSpeedCollectCoinSkill;

            var area = building.GetEffectArea();
            var bl = skill.skillParam.buildingDef;
            // Only buildings owned by the session's current user are scanned, and their hashes are
            // created here so they are stored with the serialized list.
            highSpeedCollectBuildingList = Session.current.buildings.userBuildings[currentSession.user]
                .Where(x => x.def == bl)
                .Where(x => x.GetArea().IsCollided(area))
                .Select(x => new SetBuildingAbility(new CollectionManager<BuildingModel>.Ref(x), HashGenerator.defaultGenerator.Generate()))
                .ToList();
        }

        public override bool PrepareImpl(UserModel context) {
            return highSpeedCollectBuildingList.Any();
        }

        /// <summary>
        /// 該当する建物にスキル効果を与える。
        /// 演出はContextを介して制御を宅配に依頼する。
        /// </summary>
        public override bool ExecuteImpl(UserModel user) {
            // An instance made without the building constructor has no skill yet, so it is looked
            // up from the owning building's active skill.
            if (skill == null) {
                var owner = GetValue(user.buildings);
                if (owner != null)
                    skill = owner.activeSkill as HighSpeedCollectCoinSkill;
            }
            // Buildings that have since been removed resolve to null and are skipped. For example,
            // time 50 and a skill time of 20 give an effect window of 50 to 70 at the skill's
            // value.
            foreach (var hsc in highSpeedCollectBuildingList) {
                var b = hsc.buildingHash.GetValue(user.buildings);
                if (b != null)
                    user.buildings.HighSpeedCollect(
                            b,
                            TimeProvider.time,
                            TimeProvider.time + skill.skillParam.time,
                            hsc.abilityHash,
                            skill.skillParam.value
                            );
            }

            var bm = GetValue(user.buildings);

            user.Emit(UserModel.EventType.SKILL_INVOKE, new SkillInvokeContext(bm));
            return true;
        }
    }

    static class HighSpeedCollectCoinActionExtensions {
        public static HighSpeedCollectCoinAction HighSpeedCollectCoin(this IHasUserExecutor user, BuildingModel building) {
            return user.Execute(new HighSpeedCollectCoinAction(building));
        }
    }
}
