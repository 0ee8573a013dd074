/*
 * Widens a user's land to a new rectangle and charges points for it. The rectangle is stored as
 * four ints and rebuilt by range. PrepareImpl locks the user and pays, and ExecuteImpl applies the
 * rectangle and unlocks. Multiplayer sessions take a separate path that emits only the newly
 * visible part. The extensions set the price: Extend uses the point price of the first land store
 * def, and ExtendInMulti charges zero.
 */
using UnityEngine;
using System.Linq;
using President.Models.Defs;

namespace President
{
	namespace Models
	{


		//------------------------------------------------
		// ExtendLandAction client implement
		//------------------------------------------------

		[PresidentActionAttribute(ActionType.Area_extend), MultiPlayAction(false)]
		public class ExtendLandAction : PresidentAction
		{
			[SerializableField("point")]
			protected long  m_point;
			[SerializableField("fromX")]
			protected int   m_fromX;
			[SerializableField("fromY")]
			protected int   m_fromY;
			[SerializableField("toX")]
			protected int   m_toX;
			[SerializableField("toY")]
			protected int   m_toY;
			
			public ExtendLandAction() { }
			public ExtendLandAction(RectArea rect, long point) {
				m_point = point;
				// The ToMinMax result is read as minX, minY, maxX, maxY, the same order in which
				// range passes the values back to FromMinMax.
				var coordinates = rect.ToMinMax();
				m_fromX = coordinates[0];
				m_fromY = coordinates[1];
				m_toX = coordinates[2];
				m_toY = coordinates[3];
			}

			public RectArea range {
				get {
					return RectArea.FromMinMax(m_fromX, m_fromY, m_toX, m_toY);
				}
			}
			
			//------------------------------------------------
			// PresidentAction client implement
			//------------------------------------------------
			
			public override bool PrepareImpl(UserModel user) {
				Lock(user);
				
				if(IsManageable(user)) {
					user.Pay(new PriceModel(0, 0, m_point));
				}

				return true;
			}
			public override bool ExecuteImpl(UserModel user) {
				/*
				ここで通知される事前と事後は、それぞれユーザの開放範囲と建設可能領域の事です。
				街のメインユーザが見れる他ユーザの範囲は、建設可能領域の5ブロック分だけ。
				その為ユーザの他ユーザの建築物を見れる領域を取得後、
				開放エリアの計算を行ってイベントを送信するようにします。
				*/
				if (Session.current.isMulti) {
					// The inviolable area is fetched first so that both branches can move it to
					// the new range.
					var buildableAreaPos = Session.current.GetInviolableArea(user);

					//街のメインユーザ、且つ範囲固定オブジェクトに触れられるユーザであれば開放エリアを計算します
					if (Session.current.user.IsSameUserOrTeam(user)) {
						//そのユーザの開放前の範囲
						var beforeRange = SingletonBehaviour<President.Grid.GridFacade>.Instance.currentUser.buildings.buildableArea.And(buildableAreaPos.rect);

						// Must run between the two intersections, so that beforeRange and ranged
						// differ only by this extension.
						buildableAreaPos.Set(range);
						//そのユーザの開放後の範囲
						var ranged = SingletonBehaviour<President.Grid.GridFacade>.Instance.currentUser.buildings.buildableArea.And(buildableAreaPos.rect);

						//変更箇所だけを渡してイベントを送信する
						var sub = ranged.Sub(beforeRange);
						user.Emit(UserModel.EventType.EXTEND, sub);
					} else {
						buildableAreaPos.Set(range);
					}

					Unlock(user);
					return true;
				}

				// The old range is kept so it can be sent with the EXTEND event after the new
				// range is assigned.
				var beforeRange2 = user.area.range;
				user.area.range = range;
				if(user.IsSameUser(Session.current.user)) {
					// New buildable spots are checked only when the user is the session's own
					// user.
					user.buildings.CheckNewBuildable(user);
				}
				user.buildings.Emit(Buildings.EventType.EXTEND, null, null);
				user.Emit(UserModel.EventType.EXTEND, beforeRange2);
				Unlock(user);
				return true;
			}
		}
		
		//------------------------------------------------
		// ExtendLand execute helper
		//------------------------------------------------
		
		internal static class ExtendLandActionExtensions
		{
			public static ExtendLandAction Extend(this UserModel user, RectArea range) {
				var act = new ExtendLandAction(range, StoreLandDef.GetAll(user).First().GetPrice(user).point);
				return user.Execute(act);
			}
			
			public static ExtendLandAction ExtendInMulti(this UserModel user, RectArea range) {
				var act = new ExtendLandAction(range, 0);
				return user.Execute(act);
			}

			public static int GetCountOfExtend(this UserModel user, RectArea range) {
				var a = user.area.def.initialSize;
				var b = range;
				// Adds up how far each edge of range lies outside the def's initial size. For an
				// initial size of 10..20 on both axes and a range of 8..22 by 9..21, count = 2 + 1
				// + 2 + 1 = 6.
				var count = a.x - b.x + (a.y - b.y) + (b.maxX - a.maxX) + (b.maxY - a.maxY);
				
				return count;
			}
		}
		
	}
}
