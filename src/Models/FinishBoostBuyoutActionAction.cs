/*
 * Finishes a building buyout early through a building skill by setting the buyout's completion
 * time to the action's time value. The building is the primary target, and the buyout is the
 * secondary target, looked up in the session's buyouts.
 */
namespace President.Models
{
    [PresidentAction(ActionType.BuildingSkill_boostBuyoutComplete)]
    [MultiPlayAction(false)]
    public class FinishBoostBuyoutAction : DoubleTargetActiveSkillAction<BuyoutBuildingModel>
    {
        public FinishBoostBuyoutAction() { }
        public FinishBoostBuyoutAction(BuildingModel building ,BuyoutBuildingModel buyoutModel)
            : base(building,buyoutModel) { }

        public override bool ExecuteImpl(UserModel user)
        {
            var building = GetPrimaryValue(user.buildings);
            var buyout = GetSecondaryValue(currentSession.buyouts);

            // The inherited time value becomes the completion point; no duration is added to it.
            buyout.SetCompletedAt(time);

            return true;
        }
    }

    static class FinishBoostBuyoutActionExtensions
    {

        /// <summary>
        /// 支配完了時間加速アクション生成用拡張
        /// </summary>
        public static FinishBoostBuyoutAction BoostBuyoutComplete(this UserModel user, BuildingModel building , BuyoutBuildingModel buyoutModel)
        {
            var action = new FinishBoostBuyoutAction(building, buyoutModel);
            return user.Execute(action);
        }
    }

}
