/*
 * Extends the buildable area for coins during multiplayer play, carrying both the previous and the
 * new rectangle as four ints each. PrepareImpl locks the user and, when the user is manageable,
 * pays the coin amount. ExecuteImpl unlocks, moves the user's inviolable area to the new rectangle
 * and emits the added part.
 */
using UnityEngine;

namespace President
{
	namespace Models
	{
		[PresidentActionAttribute(ActionType.Area_extendByCoin), MultiPlayAction(true)]
		public class ExtendLandByCoinAction : PresidentAction
		{
			[SerializableField("coin")]
			protected long  m_coin;
			[SerializableField("pastFromX")]
			protected int   m_pastFromX;
			[SerializableField("pastFromY")]
			protected int   m_pastFromY;
			[SerializableField("pastToX")]
			protected int   m_pastToX;
			[SerializableField("pastToY")]
			protected int   m_pastToY;
			[SerializableField("fromX")]
			protected int   m_fromX;
			[SerializableField("fromY")]
			protected int   m_fromY;
			[SerializableField("toX")]
			protected int   m_toX;
			[SerializableField("toY")]

			protected int   m_toY;
			
			public ExtendLandByCoinAction() { }
			public ExtendLandByCoinAction(RectArea pastRect, RectArea rect, long coin) {
				m_coin = coin;
				var coordinates = rect.ToMinMax();
				m_fromX = coordinates[0];
				m_fromY = coordinates[1];
				m_toX = coordinates[2];
				m_toY = coordinates[3];
				var coordinates2 = pastRect.ToMinMax();
				m_pastFromX = coordinates2[0];
				m_pastFromY = coordinates2[1];
				m_pastToX = coordinates2[2];
				m_pastToY = coordinates2[3];
			}
			
			public RectArea range {
				get {
					return RectArea.FromMinMax(m_fromX, m_fromY, m_toX, m_toY);
				}
			}
			
			private RectArea pastRange {
				get {
					return RectArea.FromMinMax(m_pastFromX, m_pastFromY, m_pastToX, m_pastToY);
				}
			}
			//------------------------------------------------
			// PresidentAction client implement
			//------------------------------------------------
			public override bool PrepareImpl(UserModel user) {
				Lock(user);
				
				if(IsManageable(user)) {
					// Coins are the first PriceModel argument, while the point-based extend uses
					// the third.
					user.Pay(new PriceModel(m_coin, 0, 0));
				}

				return true;
			}
			
			public override bool ExecuteImpl(UserModel user) {
				Unlock(user);
				/*
				建設可能領域を広げて通知する。
				*/
				var buildableAreaPos = Session.current.GetInviolableArea(user);
				// The added part is computed from the past rectangle supplied by the caller, not
				// from the area's current state.
				var sub = range.Sub(pastRange);
				buildableAreaPos.Set(range);
				// The EXTEND event is emitted only for the session user or a teammate.
				if (user.IsSameUserOrTeam(currentSession.user)) {
					user.Emit(UserModel.EventType.EXTEND, sub);
				}
				return true;
			}
		}

	}
}
