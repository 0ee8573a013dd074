/*
 * Completes a labo development inside ExecuteImpl by calling DevelopComplete on the live model and
 * then SetDirty(true, true). Unlike the building completion action, it has no FinishImpl, so it
 * adds no notice and has no manageable or failed check. The extension LaboDevelopComplete
 * constructs the action and executes it.
 */
namespace President.Models
{
    /// <summary>
    /// 極東エリアの開発を完了させます
    /// </summary>
    [PresidentAction(ActionType.DevelopLabo_complete)]
    public class DevelopLaboDevelopCompleteAction : BuildingAction
    {
        protected BuildingLaboModel m_model;
        [SerializableField("laboId")]
        protected XorLong m_laboId;
        [SerializableField("hash")]
        protected string m_hash;

        public DevelopLaboDevelopCompleteAction()
        {
        }

        public DevelopLaboDevelopCompleteAction(BuildingLaboModel model, BuildingModel building)
            : base(building)
        {
            m_laboId = model.laboId;
            m_model = model;
            m_hash = building.hash;
        }

		// アクション実行
		// @param user 実際に動かさない場合はnullが来る
		public override bool ExecuteImpl(UserModel user)
        {
            // The model is completed before SetDirty, so the refresh sees the completed state.
            m_model.DevelopComplete();
            user.SetDirty(true, true);

            return true;
        }
    }

    static class DevelopLaboDevelopCompleteActionExtensions {

        public static DevelopLaboDevelopCompleteAction LaboDevelopComplete(this IHasUserExecutor user, BuildingLaboModel model, BuildingModel building) {
            var action = new DevelopLaboDevelopCompleteAction(model, building);
            return UserActionExecutions.Execute(user, action);
        }

    }

}
