/*
 * Spawns a defender AttackerModel from a defense building at a given position, aimed at a given
 * attacker. The constructor captures the def, level, position and references, plus a
 * defense-ability hash. ExecuteImpl makes sure the building has a defense ability, creating it and
 * starting defense if it is missing. It then stamps the last defense time and increments the
 * defender count. Finally it clears the target's current target, adds the new model to the
 * session's attackers and emits CREATE.
 */
using System;
using System.Linq;
using UnityEngine;
using President.Models.Defs;

namespace President.Models {
    /// <summary>
    /// アタッカーがディフェンダーを配置
    /// </summary>
    [PresidentAction(ActionType.Attacker_putDefender, "ディフェンダーを配置")]
    [MultiPlayAction(false)]
    public class AttackerPutDefenderAction : ModelGeneratingAction<AttackerModel> {
        [SerializableField("attacker", "配置するアタッカー")]
        public Def<AttackerDef>.Ref m_attacker;

        [SerializableField("level", "配置するアタッカーのレベル")]
        public XorInt m_level;

        [SerializableField("target", "攻撃対象")]
        [TemporaryOptional]
        protected CollectionManager<AttackerModel>.Ref m_target;

        [SerializableField("x")]
        [TemporaryOptional]
        protected XorFloat m_x;

        [SerializableField("y")]
        [TemporaryOptional]
        protected XorFloat m_y;

        [SerializableField("building", "生成元の建物")]
        [TemporaryOptional]
        protected CollectionManager<BuildingModel>.Ref m_building;

        [SerializableField("abilityHash")]
        protected string m_abilityHash;

        /// <summary>
        /// シリアライズ時に利用するコンストラクタ
        /// </summary>
        public AttackerPutDefenderAction() {}

        public AttackerPutDefenderAction(AttackerDef attacker, int level, Vector2 pos, AttackerModel target, BuildingModel building) {
            m_attacker = attacker.Reference;
            // The level and coordinates are stored through explicit conversions to XorInt and
            // XorFloat rather than as plain numbers.
            m_level = (XorInt)level;
            m_target = new CollectionManager<AttackerModel>.Ref(target);
            m_building = new CollectionManager<BuildingModel>.Ref(building);
            m_x = (XorFloat)pos.x;
            m_y = (XorFloat)pos.y;

            // Reuses the hash of the building's existing defense ability. Otherwise a new hash is
            // generated here so that the ability ExecuteImpl creates carries a value fixed at
            // construction.
            var ability = building.abilities.OfType<DefenseBuildingAbilityModel>().FirstOrDefault();
            if (ability == null) {
                m_abilityHash = HashGenerator.defaultGenerator.Generate();
            } else {
                m_abilityHash = ability.hash;
            }
        }

        public override bool PrepareImpl(UserModel context) {
            var building = m_building.GetValue(currentSession.buildings);
            Lock(building);
            return true;
        }

        /// <summary>
        /// 具体的なアクション内容
        /// </summary>
        /// <returns></returns>
        public override bool ExecuteImpl(UserModel user) {
            // The model is built before any lookup. If the building or the target is missing, it
            // is dropped without ever being added.
            var m = new AttackerModel(m_hash, m_attacker.Value, m_level, user, m_x, m_y, m_target, m_building);
            var building = m_building.GetValue(user.buildings);
            if ( building == null ) {
                return false;
            }
            using ( currentSession.buildings.Modify(building, false) ) {
                var ability = building.defenseBuildingAbility;
                // For example, with time 100 and effectTime 30, the new ability runs from 100 to
                // 130.
                if ( ability == null ) {
                    var interval = building.defenseParam.effectTime;
                    ability = new DefenseBuildingAbilityModel( time, time + interval, m_abilityHash );
                    building.abilities.Add( ability );
                    // StartDefense is called only when the ability is newly created, so a building
                    // that is already defending is not restarted.
                    building.StartDefense();
                }

                // The stamp uses TimeProvider.time, not the action's own time.
                ability.lastDefenseActionAt = TimeProvider.time;
                ++ability.createDefenderCount;
            }

            // The building changes above are already applied when this lookup runs. A missing
            // target returns false after the defender count has been incremented.
            var target = m_target.GetValue(currentSession.attackers);
            if ( target == null ) {
                return false;
            }

            target.ResetTarget();

            // アタッカーの追加
            currentSession.attackers.Add(m);
            // CREATE is emitted after Add, so the model is already in the collection when the
            // event fires.
            currentSession.attackers.Emit(Attackers.EventType.CREATE, m);

            currentSession.SetDirty();

            return true;
        }
    }

    internal static class AttackerPutDefenderActionExtensions {
        public static AttackerPutDefenderAction PutDefender( this IHasUserExecutor user, AttackerDef attacker, int level, Vector2 pos, AttackerModel target, BuildingModel building ) {
            var a = new AttackerPutDefenderAction(attacker, level, pos, target, building);
            return user.Execute( a );
        }
    }
}
