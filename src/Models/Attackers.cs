/*
 * Manages the live attacker models and keeps two indexes in step with the collection. One counts
 * attackers per target hash; the other groups attackers and defenders by defense type. Subscribers
 * receive create and break-building events through Emit. The static target search works on the
 * session's users and the building indexes. For an attacker whose default ability attacks around
 * defense buildings, it first tries a living support building next to an enemy defense building.
 * Otherwise it takes the enemy building with the lowest score, where distance is added to a
 * penalty for how many attackers already target that building.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using President.Models.abilities;
using President.Models.Defs;
using UnityEngine;

namespace President.Models {
    public class Attackers : IndexableCollectionManager<AttackerModel> {
        public enum EventType {
            CREATE,
            BREAK_BUILDING,
        }

        /// <summary>
        /// Payload passed to OnEvent subscribers; attacker and user are null when Emit is called
        /// without them.
        /// </summary>
        public class Event {
            public Event(EventType type, AttackerModel attacker = null, UserModel user = null) {
                this.type = type;
                this.attacker = attacker;
                this.user = user;
            }

            public EventType type { get; private set; }

            public AttackerModel attacker { get; private set; }

            public UserModel user { get; private set; }
        }

        /// <summary>
        /// Shared with GetTargetBuilding through Session.current.attackers to penalize buildings
        /// that many attackers already target.
        /// </summary>
        TargetCounter m_targetCounter = new TargetCounter();
        DefenseTypeAttackerIndexer m_defenseTypeIndexer = new DefenseTypeAttackerIndexer();

        /// <summary>
        /// Starts as an empty handler, so the delegate is never null even with no subscribers or
        /// after every subscriber is removed.
        /// </summary>
        Action<Event> onEvent___ = x => { };
        public event Action<Event> OnEvent { add { onEvent___ += value; } remove { onEvent___ -= value; } }
        public int GetTargetCount(IHasHash element) {
            return this.m_targetCounter.Get(element.hash);
        }

        public List<AttackerModel> GetDefenceTypeAttackers(string defenceType) {
            return m_defenseTypeIndexer.GetAttacker(defenceType);
        }

        public List<AttackerModel> GetDefenceTypeDefenders(string defenceType) {
            return m_defenseTypeIndexer.GetDefender(defenceType);
        }

        /// <summary>
        /// Hands both indexers to the base collection manager, so adding or removing a model
        /// updates them.
        /// </summary>
        protected override IEnumerable<Indexer> GetIndexers() {
            yield return m_targetCounter;
            yield return m_defenseTypeIndexer;
        }

        public void Emit(EventType type, [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1062:ValidateArgumentsOfPublicMethods")] AttackerModel attacker = null, [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1062:ValidateArgumentsOfPublicMethods")] UserModel user = null) {
            this.onEvent___.SafeInvoke(new Event(type, attacker, user));
        }

        public static BuildingModel GetTargetBuilding(UserModel owner, AttackerDef attacker, Vector2 pos, Buildings buildings) {
            // Every session user except the owner; the sequence is filtered lazily each time it is
            // enumerated below.
            var others = Session.current.allUsers.Where(x => !x.IsSameUser(owner)); // 除外

            // 支援があれば、支援をターゲットにする
            if (AttackerLevelDef.GetDefault(attacker).ability is AttackAroundDefenseBuildingAbility) {
                // Search for a defense building that can defend against this attacker's defense
                // type, in the enemies' defense building lists.
                var defenceBuildings = new List<BuildingModel>();
                // チーム対戦の場合
                if (Session.current.isTeamMulti) {
                    // In team matches only the first user of the first opposing team is searched;
                    // if there is no opposing team, the list stays empty.
                    var enemyTeam = Session.current.GetOppositeTeams(owner).FirstOrDefault();

                    if (enemyTeam != null) {
                        var targetUserId = enemyTeam.users.FirstOrDefault();
                        defenceBuildings = buildings.defenseBuildings[targetUserId];
                    }
                }
                else {
                    foreach (var v in others) {
                        defenceBuildings.AddRange(buildings.defenseBuildings[v]);
                    }
                }

                // 一度守備の建物を取得する
                // ここでないのも取ってきてしまう
                var defender = defenceBuildings
                    .Where(x => x.CanDefense(new[] { attacker.defenseType }))
                    .FirstOrDefault();

                // Only the first matching defense building is examined. If none of its supports is
                // alive, on the defender's side and attackable by this attacker, selection falls
                // through to the general search below.
                if (defender != null) {
                    // 守備建物の周りにある支援建物を取得する
                    var supportBuilding =
                        defender.supportings
                        // 死んでるやつはいらない
                        .Where(x => x.hp > 0)
                        // 超えてはいけない
                        .Where(x => Session.current.isTeamMulti ? defender.user.IsSameTeam(x.user) : defender.user.IsSameUser(x.user))
                        // 攻撃対象
                        .Where(x => attacker.attackableBuildingTypes.Contains(x.GetAttackableType()))
                        .FirstOrDefault();

                    if (supportBuilding != null)
                        return supportBuilding;
                }
            }

            // 建物を登録する箱
            var enemyAttackableBuildings = new List<BuildingModel>();

            // チーム対戦の場合
            if (Session.current.isTeamMulti) {
                // Same restriction as above: a team match targets only the first user of the first
                // opposing team.
                var enemyTeam = Session.current.GetOppositeTeams(owner).FirstOrDefault();

                if (enemyTeam != null) {
                    var targetUserId = enemyTeam.users.FirstOrDefault();
                    enemyAttackableBuildings = buildings.attackables[targetUserId].GetAttackableBuildings(attacker).ToList();
                }
            }
            else {
                // 攻撃対象一覧を取得）
                foreach (var v in others) {
                    var buildingList = buildings.attackables[v].GetAttackableBuildings(attacker).ToList();
                    foreach (var building in buildingList) {
                        enemyAttackableBuildings.Add(building);
                    }
                }
            }

            // Score is distance plus current target count times targetingMultiplier. A building 10
            // away with 2 attackers on it and a multiplier of 3 scores 16, so a building 14 away
            // with none scores 14 and is chosen instead.
            return enemyAttackableBuildings
                .MinOrDefault(x =>
                    (x.pos - pos).magnitude +
                    Session.current.attackers.GetTargetCount(x) * attacker.targetingMultiplier
                );
        }

        /// <summary>
        /// Returns whatever building the collision map holds at pos, with no owner or attackability
        /// check.
        /// </summary>
        public static BuildingModel GetTargetBuildingAtPos(Vector2 pos, Buildings buildings) {
            var target = buildings.collisionMap.GetFast(pos);
            return target;
        }
    }

    class TargetCounter : IndexableCollectionManager<AttackerModel>.Indexer {
        Dictionary<string, int> m_counter = new Dictionary<string, int>();
        Dictionary<string, string> m_reference = new Dictionary<string, string>();

        /// <summary>
        /// The target hash is stored per attacker so that Remove decrements the same counter even
        /// if the attacker's target changes later.
        /// </summary>
        public override void Add(AttackerModel model) {
            var target = model.GetTargetHash();

            m_reference[model.hash] = target;

            int counter = 0;
            m_counter.TryGetValue(target, out counter);
            m_counter[target] = counter + 1;
        }

        /// <summary>
        /// A model that was never added throws here because the dictionary indexer finds no key. A
        /// counter that reaches 0 keeps its entry.
        /// </summary>
        public override void Remove(AttackerModel model) {
            var target = m_reference[model.hash];

            m_reference.Remove(model.hash);
            m_counter[target] -= 1;
        }

        /// <summary>
        /// Targets with no recorded attackers return 0.
        /// </summary>
        public int Get(string target) {
            int counter = 0;
            m_counter.TryGetValue(target, out counter);
            return counter;
        }
    }

    class DefenseTypeAttackerIndexer : IndexableCollectionManager<AttackerModel>.Indexer {
        Dictionary<string, List<AttackerModel>> m_attacker = new Dictionary<string, List<AttackerModel>>();
        Dictionary<string, List<AttackerModel>> m_defender = new Dictionary<string, List<AttackerModel>>();

        /// <summary>
        /// The model's IsDefender value picks the dictionary and its def.defenseType picks the key;
        /// a missing list is created on first use.
        /// </summary>
        public override void Add(AttackerModel model) {
            List<AttackerModel> models;
            if (model.IsDefender) {
                if (!m_defender.TryGetValue(model.def.defenseType, out models)) {
                    models = new List<AttackerModel>();
                    m_defender.Add(model.def.defenseType, models);
                }

            } else {
                if (!m_attacker.TryGetValue(model.def.defenseType, out models)) {
                    models = new List<AttackerModel>();
                    m_attacker.Add(model.def.defenseType, models);
                }
            }

            models.Add(model);
        }

        /// <summary>
        /// Looks the list up again from IsDefender and defenseType; if either changed since Add,
        /// the model stays in its old list.
        /// </summary>
        public override void Remove(AttackerModel model) {
            List<AttackerModel> models;
            if (model.IsDefender) {
                if (m_defender.TryGetValue(model.def.defenseType, out models))
                    models.Remove(model);

            } else {
                if (m_attacker.TryGetValue(model.def.defenseType, out models))
                    models.Remove(model);
            }
        }

        /// <summary>
        /// Returns the live indexed list and registers an empty one for an unknown type, so changes
        /// made by callers or by later adds show up in the index.
        /// </summary>
        public List<AttackerModel> GetAttacker(string defenseType) {
            List<AttackerModel> models;
            if (!m_attacker.TryGetValue(defenseType, out models)) {
                models = new List<AttackerModel>();
                m_attacker.Add(defenseType, models);
            }
            return models;
        }

        public List<AttackerModel> GetDefender(string defenseType) {
            List<AttackerModel> models;
            if (!m_defender.TryGetValue(defenseType, out models)) {
                models = new List<AttackerModel>();
                m_defender.Add(defenseType, models);
            }
            return models;
        }
    }
}
