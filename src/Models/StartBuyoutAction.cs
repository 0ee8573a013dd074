/*
 * Defines the actions that start a buyout and record it in the session. The constructor fixes
 * everything the replay needs: a freshly generated hash for the new buyout model, the success
 * flag, the coin price and the completion time. PrepareImpl charges the coin for a manageable
 * context before the base preparation. ExecuteImpl then builds a BuyoutBuildingModel, marks the
 * target building through Buyout, adds the model to currentSession.buyouts and sets the session
 * dirty. The by-user variant has no branch building and stores the executing user's reference in
 * the model's second slot instead.
 */
using System;

namespace President.Models
{
	#region モデル追加処理

	#region リソース不足 / リソース不足解消確認

	#region 買収開始

	[PresidentAction(ActionType.Buyout_createByUser)]
	[MultiPlayAction(true)]
	[DoubleVersionAction.Target("支社", "対象建物")]
	public class StartBuyoutByUserAction : StartBuyoutAction
	{
		[SerializableField("buyoutUserId", "買収を実行するユーザ")]
		protected Users.Ref m_user;

		// デシリアライズ用
		public StartBuyoutByUserAction() { }

		/// <summary>
		/// Passing null as the branch leaves the primary target empty, which is why the user
		/// reference is stored separately.
		/// </summary>
		public StartBuyoutByUserAction(BuildingModel target, UserModel user, bool isBuyout, long coin, TimeSpan needTime) : base(target, null, isBuyout, coin, needTime)
		{
			m_user = user.Reference;
		}


		protected override BuyoutBuildingModel CreateModel(UserModel user)
		{
			// デシリアライズなので、取得に整合性が合わなくなる可能性あり
			var secondary = GetSecondaryValue(user.buildings);
			var primary	  = GetPrimaryValue(user.buildings);

			// The stored user reference replaces the branch reference that the base CreateModel
			// passes in this position.
			return new BuyoutBuildingModel(
				new CollectionManager<BuildingModel>.Ref(secondary),
                m_user,
				m_buyout.hash,
				time,
				m_completedAt,
				m_isBuyout,
				m_coin
				);
		}
	}
	
	[DoubleVersionAction.Target("支社", "対象建物")]
	[MultiPlayAction(true)]
	[PresidentAction(ActionType.Buyout_create)]
	public class StartBuyoutAction : DoubleTargetAction<BuildingModel, BuildingModel>
	{
		[SerializableField("buyoutHash", "買収開始によって生成されるモデル")]
		protected CollectionManager<BuyoutBuildingModel>.Ref m_buyout;


		[SerializableField("isBuyout", "買収が成功するか")]
		protected bool m_isBuyout;

		// 時間操作で経過が変わるので保存
		[SerializableField("completedAt", "買収完了予定日時")]
		protected DateTime m_completedAt;

		[SerializableField("payCoin", "支払う金額")]
		protected long m_coin;

		// ログ用
		[OptionalAttribute]
		[SerializableField("buyoutLogData")]
		protected BuyoutActionLogFormatter m_buyoutLogData = BuyoutActionLogFormatter.CreateEmpty();

		// デシリアライズ用
		public StartBuyoutAction() { }

		/// <summary>
		/// The branch becomes the primary target and the bought building the secondary one, the
		/// reverse of the parameter order.
		/// </summary>
		public StartBuyoutAction(BuildingModel target, BuildingModel branch, bool isBuyout, long coin, TimeSpan needTime) : base(branch, target)
		{
			// The hash is generated once and serialized, so executing a deserialized copy creates
			// the model under the same hash.
			m_buyout	= new CollectionManager<BuyoutBuildingModel>.Ref(HashGenerator.defaultGenerator.Generate());

			m_isBuyout = isBuyout;

			m_coin = coin;

			// For example, a needTime of 30 minutes sets m_completedAt to 30 minutes after the
			// action's time.
			m_completedAt	= time.Add(needTime);
		}

		public override bool PrepareImpl(UserModel context)
		{
			if (IsManageable(context))
			{
				// The price carries m_coin in its first component and zero in the other two;
				// base.PrepareImpl runs whether or not payment was made.
				context.BuyoutPay(new PriceModel(m_coin, 0, 0L), 1f);
			}

			return base.PrepareImpl(context);
        }


		/// <summary>
		/// Virtual so StartBuyoutByUserAction can put the user reference where the branch reference
		/// goes.
		/// </summary>
		protected virtual BuyoutBuildingModel CreateModel(UserModel user)
		{
			// デシリアライズなので、取得に整合性が合わなくなる可能性あり
			var secondary = GetSecondaryValue(user.buildings);
			var primary	  = GetPrimaryValue(user.buildings);

			return new BuyoutBuildingModel(
					new CollectionManager<BuildingModel>.Ref(secondary),
					new CollectionManager<BuildingModel>.Ref(primary),
					m_buyout.hash,
					time,
					m_completedAt,
					m_isBuyout,
					m_coin
					);
		}


		public override bool ExecuteImpl(UserModel user)
		{
			var secondary	= GetSecondaryValue(user.buildings);
			var primary		= GetPrimaryValue(user.buildings);

			var buyout		= CreateModel(user);

			// The target building is flagged with the executing user's reference before the buyout
			// model joins the session list.
			secondary.Buyout(user.Reference);

			currentSession.buyouts.Add(buyout);

			currentSession.SetDirty();

			return true;
		}
	}

	static class StartBuyoutActionExtensions
	{
		public static StartBuyoutAction Buyout(this IHasUserExecutor user, BuildingModel target, BuildingModel branch, bool isBuyout, long coin, TimeSpan needTime)
		{
			var _action			= new StartBuyoutAction(target, branch, isBuyout, coin, needTime);

			return UserActionExecutions.Execute(user, _action);
		}
		/// <summary>
		/// Unlike Buyout, this takes no branch building and always creates the by-user action type.
		/// </summary>
		public static StartBuyoutByUserAction BuyoutByUser(this UserModel user, BuildingModel target, bool isBuyout, long coin, TimeSpan needTime)
		{
			var _action		= new StartBuyoutByUserAction(target, user, isBuyout, coin, needTime);

			return UserActionExecutions.Execute(user, _action);
		}
	}

	#endregion

	#endregion

	#endregion
}
