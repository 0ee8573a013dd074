/*
 * A skill action that stores a coin amount chosen at construction and, on execution, passes a
 * PriceModel built from it to the user's GetFee with a factor of 1.
 */
namespace President.Models {
    /// <summary>
    /// シングルのコインをPvPへ移動する。
    /// </summary>
    [PresidentAction(ActionType.BuildingSkill_moveCoinfFromSingle, "シングルのコインをPvPへ移動する")]
    [MultiPlayAction(false)]
    public class MoveCoinToPvPAction : ActiveSkillAction {
        [SerializableField("coin")]
        protected int m_coin;

        public MoveCoinToPvPAction() {
            // 継承先でのデシリアライズ用コンストラクタ
        }

        public MoveCoinToPvPAction(BuildingModel building, int coin) : base(building) {
            m_coin = coin;
        }

        public override bool ExecuteImpl(UserModel user) {
            var o = GetValue(user.buildings);
            // Only the first PriceModel argument is nonzero, so m_coin is the only value carried
            // in the price.
            user.GetFee(new PriceModel(m_coin, 0, 0), 1F);
            return true;
        }
    }

    static class MoveCoinToPvPActionExtensions {
        public static MoveCoinToPvPAction MoveCoinToPvP(this IHasUserExecutor user, BuildingModel building, int coin) {
            return user.Execute(new MoveCoinToPvPAction(building, coin));
        }
    }
}
