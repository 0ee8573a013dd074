/*
 * Completes a remodel's development. ExecuteImpl resolves the remodel from the session by its
 * stored id and the building from the user's buildings, then hands both to
 * user.buildings.RemodelDevelopComplete. Unlike the start and boost actions, this action does not
 * override DontManipulateVersion.
 */
using President.Models.Defs;

namespace President.Models
{
    /// <summary>
    /// 建物の改装配送開発完了用のActionクラス
    /// </summary>
    [PresidentAction(ActionType.BuildingRemodel_developComplete)]
    public class BuildingRemodelDevelopCompleteAction : BuildingAction
    {
        [SerializableField("remodelId")]
        protected Def<BuildingRemodelDef>.Ref m_remodelId;

        public BuildingRemodelDevelopCompleteAction() { }
        public BuildingRemodelDevelopCompleteAction(BuildingRemodelModel model, BuildingModel building)
            : base(building)
        {
            m_remodelId = model.remodel.Reference;
        }

        public override bool ExecuteImpl(UserModel user)
        {
            var model = currentSession.remodels.Get(m_remodelId.Value);
            var building = GetValue(user.buildings);

            user.buildings.RemodelDevelopComplete(building, model);
            // Completion passes true for both dirty flags, whereas the start and boost actions
            // pass false.
            user.SetDirty(true, true);

            return true;
        }
    }

    static class BuildingRemodelDevelopCompleteActionExtensions
    {
        /// <summary>
        /// 建物の改装配送開発完了用のAction生成用拡張
        /// </summary>
        public static BuildingRemodelDevelopCompleteAction RemodelDevelopComplete(this IHasUserExecutor user, BuildingRemodelModel model, BuildingModel building)
        {
            var action = new BuildingRemodelDevelopCompleteAction(model, building);
            return user.Execute(action);
        }

    }
}
