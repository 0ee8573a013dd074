/*
 * Shortcut extensions that build a random-item skill action for a building, with or without a
 * price, and return the result of running it through the user's executor.
 */
namespace President.Models {
    /// <summary>
    /// ランダムアイテムをプレイヤーに配布する。
    /// </summary>
    static class GetRandomItemActiveSkillActionExtensions {
        public static GetRandomItemActiveSkillAction GetRandomItemSkill(this IHasUserExecutor user, BuildingModel building) {
            return user.Execute(new GetRandomItemActiveSkillAction(building));
        }

        public static GetRandomItemUseCoinActiveSkillAction GetRandomItemUseCoinSkill(this IHasUserExecutor user, BuildingModel building, PriceModel price) {
            return user.Execute(new GetRandomItemUseCoinActiveSkillAction(building, price));
        }
    }
}
