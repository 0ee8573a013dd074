using System.Collections.Generic;
using System.Linq;
using President.Models.Defs;

namespace President.Models
{
    /// <summary>
    /// The buildings of one user (or team) that attackers can go for.
    /// </summary>
    public class AttackableBuildingIndexer : IUserBuildingIndexer
    {
        /// <summary>
        /// What an attack on the building takes: coins, or the items it makes.
        /// </summary>
        public enum AttackableBuildingType
        {
            COIN,
            ITEM,
        }

        List<BuildingModel> m_buildings = new List<BuildingModel>();

        public AttackableBuildingIndexer()
        {
        }

        public void Add(BuildingModel model)
        {
            m_buildings.Add(model);
        }

        public void Remove(BuildingModel model)
        {
            m_buildings.Remove(model);
        }

        public void Dispose()
        {
            m_buildings.Clear();
        }

        /// <summary>
        /// The buildings of a kind the attacker can attack, with hp left (a valid target's
        /// test, AttackTargetModel.HasValidTarget): a broken one is none, so an attacker with no
        /// other finishes.
        /// </summary>
        public IEnumerable<BuildingModel> GetAttackableBuildings(AttackerDef attacker)
        {
            return m_buildings.Where(x => x.hp > 0 && attacker.attackableBuildingTypes.Contains(x.GetAttackableType()));
        }

        public bool HasAttackableBuildings(IEnumerable<AttackerDef> attackers)
        {
            return attackers.Any(a => GetAttackableBuildings(a).Any());
        }

        public IEnumerable<BuildingModel> GetAttackableBuildingsByType(AttackableBuildingType type)
        {
            switch (type)
            {
                case AttackableBuildingType.COIN:
                    return m_buildings.Where(x => x.IsCoinSupplier());
                case AttackableBuildingType.ITEM:
                    return m_buildings.Where(x => x.HasGenerateItem());
                default:
                    return Enumerable.Empty<BuildingModel>();
            }
        }
    }
}
