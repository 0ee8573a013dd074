/*
 * Starts a labo development. The constructor captures laboId, the building hash and the live
 * BuildingLaboModel. ExecuteImpl calls Develop with the current TimeProvider.time and then
 * SetDirty(false). The extension LaboDevelopStart wraps construction and execution through
 * UserActionExecutions.Execute.
 */
using System;

namespace President.Models
{
    /// <summary>
    /// 極東エリアの開発開始
    /// </summary>
    [PresidentAction(ActionType.DevelopLabo_start)]
    public class DevelopLaboDevelopStartAction : BuildingAction
    {
        /// <summary>
        /// Not serialized; the laboId field identifies the labo in the sent action.
        /// </summary>
        protected BuildingLaboModel m_model;
        [SerializableField("laboId")]
        protected XorLong m_laboId;
        [SerializableField("hash")]
        protected string m_hash;

        public DevelopLaboDevelopStartAction()
        {
        }

        public DevelopLaboDevelopStartAction(BuildingLaboModel model, BuildingModel building)
            : base(building)
        {
            m_laboId = model.laboId;
            m_model = model;
            m_hash = building.hash;
        }

		protected override bool DontManipulateVersion()
		{
			return true;
		}

		// アクション実行
		// @param user 実際に動かさない場合はnullが来る
		public override bool ExecuteImpl(UserModel user)
		{
			// ビルの開始処理
			m_model.Develop(TimeProvider.time);

			// ビルに依存する情報をすべてセット
			user.SetDirty(false);

			return true;
		}
	}

	static class DevelopLaboDevelopStartActionExtensions
	{

		public static DevelopLaboDevelopStartAction LaboDevelopStart(this IHasUserExecutor user, BuildingLaboModel model, BuildingModel building)
		{
			var action = new DevelopLaboDevelopStartAction(model, building);
			return UserActionExecutions.Execute(user, action);
		}

	}

}
