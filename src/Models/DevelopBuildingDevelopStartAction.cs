/*
 * Starts a building development. The constructor captures the development id, the building hash
 * and the live model. ExecuteImpl calls Develop with the current TimeProvider.time as the start
 * and marks the user dirty. The extension DevelopBuildingStart builds the action and runs it
 * through UserActionExecutions.Execute.
 */
using System;

namespace President.Models
{
	/// <summary>
	/// ビルの開発開始
	/// </summary>
	[PresidentAction(ActionType.DevelopBuilding_start)]
	public class DevelopBuildingDevelopStartAction : BuildingAction
	{
		/// <summary>
		/// Not serialized; only developId and hash go out with the action.
		/// </summary>
		protected DevelopBuildingModel m_model;
		[SerializableField("developId")]
		protected XorLong m_developId;
		[SerializableField("hash")]
		protected string m_hash;

		public DevelopBuildingDevelopStartAction()
		{
		}

		public DevelopBuildingDevelopStartAction(DevelopBuildingModel model, BuildingModel building)
            : base(building)
		{
			m_developId = model.developId;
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

	static class DevelopBuildingDevelopStartActionExtensions
	{

		public static DevelopBuildingDevelopStartAction DevelopBuildingStart(this IHasUserExecutor user, DevelopBuildingModel model, BuildingModel building)
		{
			var action = new DevelopBuildingDevelopStartAction(model, building);
			return UserActionExecutions.Execute(user, action);
		}

	}

}
