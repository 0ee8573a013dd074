/*
 * Completes a building development. ExecuteImpl does nothing, and all the work happens in
 * FinishImpl after the action has run. For a manageable user whose action did not fail, FinishImpl
 * adds one to the user's notice count and calls SetDirty(true, true). The extension
 * DevelopBuildingDevelopComplete creates the action and executes it.
 */
namespace President.Models
{
    /// <summary>
    /// ビルの開発を完了させます
    /// </summary>
    [PresidentAction(ActionType.DevelopBuilding_complete)]
    public class DevelopBuildingDevelopCompleteAction : BuildingAction
    {
        protected DevelopBuildingModel m_model;
        [SerializableField("developId")]
        protected XorLong m_developId;
        [SerializableField("hash")]
        protected string m_hash;

        public DevelopBuildingDevelopCompleteAction()
        {
        }

        public DevelopBuildingDevelopCompleteAction(DevelopBuildingModel model, BuildingModel building)
            : base(building)
        {
            m_developId = model.developId;
            m_model = model;
            m_hash = building.hash;
        }

		// アクション実行
		// @param user 実際に動かさない場合はnullが来る
		public override bool ExecuteImpl(UserModel user)
		{
			return true;
        }

		// アクション終了
		public override bool FinishImpl(UserModel user)
		{
            // For users this action may not manage, FinishImpl returns true without touching
            // notices or dirty state.
            if (!IsManageable(user))
            {
                return true;
            }

            // A failed completion adds no notice, so the counter goes up only for a completion
            // that succeeded.
            if (failed)
			{
                return true;
            }

            user.notice += 1;
			user.SetDirty(true, true);

            return true;
		}
	}

    static class DevelopBuildingDevelopCompleteActionExtensions {

        public static DevelopBuildingDevelopCompleteAction DevelopBuildingDevelopComplete(this IHasUserExecutor user, DevelopBuildingModel model, BuildingModel building) {
            var action = new DevelopBuildingDevelopCompleteAction(model, building);
            return UserActionExecutions.Execute(user, action);
        }

    }

}
