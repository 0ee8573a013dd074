/*
 * Starts development of a building remodel at the current time. ExecuteImpl fetches the remodel
 * from the session by the id stored at construction, calls Develop with TimeProvider.time, and
 * emits REMODEL_START on the building. The extension creates the action and runs it through the
 * executor.
 */
using System;
using President.Models.Defs;

namespace President.Models
{
    /// <summary>
    /// 建物の改装開発開始用のActionクラス
    /// </summary>
    [PresidentAction(ActionType.BuildingRemodel_developStart)]
    public class BuildingRemodelDevelopStartAction : BuildingAction
    {
        [SerializableField("remodelId")]
        protected Def<BuildingRemodelDef>.Ref m_remodelId;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public BuildingRemodelDevelopStartAction() { }
        public BuildingRemodelDevelopStartAction(BuildingRemodelModel model, BuildingModel building)
            : base(building)
        {
            m_remodelId = model.remodel.Reference;
        }

        /// <summary>
        /// Returns true so the base action skips version handling, the same as the boost actions.
        /// </summary>
        protected override bool DontManipulateVersion()
        {
            return true;
        }

        public override bool ExecuteImpl(UserModel user)
        {
            var model = currentSession.remodels.Get(m_remodelId.Value);
            var building = GetValue(user.buildings);
            // The start time is read when the action executes, not when it is built, so it is not
            // serialized. The boost actions later move this start earlier.
            model.Develop(TimeProvider.time);
            building.Emit(BuildingModel.EventType.REMODEL_START, model);
            user.SetDirty(false, false);
            return true;
        }
    }

    static class BuildingRemodelDevelopStartActionExtensions
    {
        /// <summary>
        /// 建物の改装開発開始用のAction生成用拡張
        /// </summary>
        public static BuildingRemodelDevelopStartAction RemodelDevelopStart(this IHasUserExecutor user, BuildingRemodelModel model, BuildingModel building)
        {
            var action = new BuildingRemodelDevelopStartAction(model, building);
            return user.Execute(action);
        }

    }
}
