/*
 * Records what a combat unit is aiming at: a building, an attacker, or a fixed grid position.
 * Building and attacker are stored as collection references and are looked up in the session's
 * collections each time they are queried. The two setters each clear the other reference. Callers
 * ask where the target is, whether it still has hp left, and whether a given cell is close enough
 * to attack it.
 */
using System;
using System.Linq;

using UnityEngine;

namespace President.Models {
    public class AttackTargetModel : ModelBase {
        [Optional, SerializableField("building")]
        protected CollectionManager<BuildingModel>.Ref m_building;

        [Optional, SerializableField("attacker")]
        protected CollectionManager<AttackerModel>.Ref m_attacker;

        /// <summary>
        /// When set, this wins over both references in GetTargetGridPos. The setters leave it
        /// untouched, and only Reset clears it.
        /// </summary>
        protected Vector2? m_gridPos;

        public AttackTargetModel() {
        }

        public AttackTargetModel(CollectionManager<BuildingModel>.Ref building) {
            m_building = building;
        }

        public AttackTargetModel(CollectionManager<AttackerModel>.Ref attacker) {
            m_attacker = attacker;
        }

        public AttackTargetModel(Vector2 grid) {
            m_gridPos = grid;
        }

        public BuildingModel GetTargetBuilding(Buildings buildings) {
            if (m_building == null)
                return null;

            return m_building.GetValue(buildings);
        }

        /// <summary>
        /// If both references are present, the building's hash wins. A grid-only target, or no
        /// target at all, yields an empty string.
        /// </summary>
        public string GetTargetHash() {
            if (m_building != null) {
                return m_building.hash;
            }
            else if (m_attacker != null) {
                return m_attacker.hash;
            }

            return string.Empty;
        }

        public void SetTargetBuilding(BuildingModel building) {
            m_building = new CollectionManager<BuildingModel>.Ref(building);

            m_attacker = null;
        }

        public AttackerModel GetTargetAttacker(Attackers attackers) {
            if (m_attacker == null)
                return null;

            return m_attacker.GetValue(attackers);
        }

        /// <summary>
        /// Lookup order is grid position, then attacker, then building. A reference whose object is
        /// no longer found falls through to the next case. If nothing resolves, Vector2.zero is
        /// returned, the same value as a real target at the origin.
        /// </summary>
        public Vector2 GetTargetGridPos(Session session) {
            if (m_gridPos != null)
                return m_gridPos.Value;

            if (m_attacker != null) {
                AttackerModel attacker = m_attacker.GetValue(session.attackers);
                if (attacker != null)
                    return attacker.gridPos;
            }

            if (m_building != null) {
                BuildingModel building = m_building.GetValue(session.buildings);
                if (building != null)
                    return building.pos;
            }

            return Vector2.zero;
        }

        public void SetTargetAttacker(AttackerModel attacker) {
            m_attacker = new CollectionManager<AttackerModel>.Ref(attacker);

            m_building = null;
        }

        /// <summary>
        /// A grid-only target never counts as valid, because only a resolved attacker or building
        /// with hp above zero does.
        /// </summary>
        public bool HasValidTarget(Session session) {
            if (m_attacker != null) {
                AttackerModel attacker = m_attacker.GetValue(session.attackers);
                if (attacker != null && attacker.hp > 0)
                    return true;
            }
            if (m_building != null) {
                BuildingModel building = m_building.GetValue(session.buildings);
                if (building != null && building.hp > 0)
                    return true;
            }

            return false;
        }

        public void Reset() {
            m_gridPos = null;
            m_attacker = null;
            m_building = null;
        }

        /// <summary>
        /// The building is checked before the attacker. The cell must lie inside the target's area
        /// expanded by 1, so bordering cells count. A grid-position target always returns false.
        /// </summary>
        public bool IsReadyForAttack(Session session, Vector2 gridPos) {
            BuildingModel building = GetTargetBuilding(session.buildings);
            if (building != null) {
                RectArea area = IBuildingModelExtensions.GetArea(building);

                RectArea expanded = area.GetExpandedArea(1);

                return expanded.Contains(gridPos);
            }

            AttackerModel attacker = GetTargetAttacker(session.attackers);
            if (attacker != null) {
                RectArea combatant = attacker.GetArea();

                return combatant.GetExpandedArea(1).Contains(gridPos);
            }

            return false;
        }
    }
}
