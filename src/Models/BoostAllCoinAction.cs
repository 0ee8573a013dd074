/*
 * Records a single gold purchase of coins across several commercial buildings. The constructor
 * stores references to the buildings together with the coin gained and the gold spent, and the
 * extension executes a copy of an already prepared action. Coins are credited only during
 * preparation, and only when the user is manageable. Execution changes nothing, because each
 * building's own action handles coins in multiplay.
 */
using System.Collections.Generic;
using System.Linq;

namespace President.Models {
    [PresidentAction(ActionType.Building_boostAllCoinWithGold)]
    [MultiPlayAction(true)]
    public class BoostAllCoinAction : PresidentAction {
        /// <summary>対象となる商業施設</summary>
        [SerializableField("buildings", "対象となる商業施設")]
        protected List<CollectionManager<BuildingModel>.Ref> m_buildings;
        /// <summary>獲得コイン</summary>
        [SerializableField("coin", "取得したコイン")]
        protected int m_coin;
        /// <summary>ゴールド</summary>
        [SerializableField("gold", "消費したゴールド")]
        protected int m_gold;

        /// <summary>対象建物</summary>
        public List<CollectionManager<BuildingModel>.Ref> buildings { get { return m_buildings; } }
        /// <summary>獲得したコイン</summary>
        public int coin { get { return m_coin; } }
        /// <summary>消費したゴールド</summary>
        public int gold { get { return m_gold; } }
        /// <summary>価格</summary>
        public PriceModel price { get { return new PriceModel(0, m_gold); } }

        public BoostAllCoinAction() {
        }

        public BoostAllCoinAction(List<BuildingModel> buildings, int coin, int gold) {
            // Stores references rather than the building models, so the serialized action points
            // at the buildings by reference.
            m_buildings = buildings.References().ToList();
            m_coin = coin;
            m_gold = gold;
        }

        public BoostAllCoinAction(BoostAllCoinAction source) {
            // The copy shares the source's reference list instead of building a new list.
            m_buildings = source.buildings;
            m_coin = source.coin;
            m_gold = source.gold;
        }

        public override bool PrepareImpl(UserModel user) {
            if (IsManageable(user)) {
                user.coin += m_coin;
            }
            return true;
        }

        public override bool ExecuteImpl(UserModel user) {
            // ここにくるとき（＝マルチプレイ時）は、各建物のActionの中でコイン処理が行われる
            // だので、コイン関係の処理はしない。

            return true;
        }
    }

    static class BoostAllCoinActionExtensions {

        public static BoostAllCoinAction BoostAllCoin(this IHasUserExecutor user, BoostAllCoinAction action) {
            // Executes a fresh copy, so the caller's action object is not the one handed to the
            // executor.
            var auguments = new BoostAllCoinAction(action);
            return user.Execute(auguments);
        }
    }
}
