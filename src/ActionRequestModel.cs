/*
 * Captures the acting user's area, team and coin figures at construction so they can be sent along
 * with an action request. The values are held in XorInt and XorLong fields and converted back
 * through casts in the properties.
 */
using UnityEngine;

namespace President
{
	namespace Models
	{
		[Describe("クライアントからサーバにユーザのメタ情報を通知するためのデータ構造です。ActionSenderで使用しています。")]
		public class ActionRequestModel
		{
			[SerializableField("userId", "ユーザid, 肩代わりする場合は肩代わりされるユーザのID")]
			protected XorInt m_userId;
			[SerializableField("people", "現在の人口")]
			protected XorLong m_people;
			[SerializableField("maxCoin", "現在の街のコイン")]
			protected XorLong m_maxCoin;
			[SerializableField("increaseTime", "現在の街の最大時間")]
			protected System.TimeSpan m_increaseTime;
			[SerializableField("totalPeople", "所属するチームの人口")]
			protected XorLong m_totalPeople;
			[SerializableField("teamId", "所属するチームのID")]
			protected XorInt m_teamId;
			[SerializableField("coin")]
			protected XorLong m_coin;
			[SerializableField("ownerUserId")]
			protected XorInt m_ownerUserId;
			[SerializableField("areaId")]
			protected XorInt m_areaId;
			[SerializableField("happeningRate")]
			protected XorInt m_happeningRate = (XorInt)100;

			public ActionRequestModel(PresidentAction action) {
				var context = action.executingContext;
				m_userId = (XorInt)context.id;
				m_people = (XorLong)context.area.people;
				m_maxCoin = (XorLong)context.area.maxCoin;
				m_increaseTime = context.area.increaseTime;
				m_happeningRate = (XorInt)context.area.happeningRate;
				// GetTeam may return null, in which case teamId is set to 0.
				var team = context.GetTeam();
				m_totalPeople = (XorLong)TeamModel.GetCurrentPeople(context);
				m_teamId = (XorInt)(team != null ? team.id : 0);
				m_coin = (XorLong)context.coin;
				// For any owner type other than USER, the owner id is the session's self id; for
				// USER it is the session user's id.
				m_ownerUserId = (XorInt)(action.ownerUserType != PresidentAction.OwnerUserType.USER ? Session.current.self.id : Session.current.user.id);
				// The area id is taken from the session's self, not from the action's context.
				m_areaId = (XorInt)Session.current.self.area.def.id;
			}

			/// <summary>
			/// Each setter re-wraps the value, so writes go through the same conversion the
			/// constructor uses.
			/// </summary>
			public long people {
				get {
					return (long)m_people;
				}
				set {
					m_people = (XorLong)value;
				}
			}

			public long maxCoin {
				get {
					return (long)m_maxCoin;
				}
				set {
					m_maxCoin = (XorLong)value;
				}
			}

			public System.TimeSpan increaseTime {
				get {
					return m_increaseTime;
				}
				set {
					m_increaseTime = value;
				}
			}

			public long totalPeople {
				get {
					return (long)m_totalPeople;
				}
				set {
					m_totalPeople = (XorLong)value;
				}
			}

			public int teamId {
				get {
					return (int)m_teamId;
				}
				set {
					m_teamId = (XorInt)value;
				}
			}

			public long coin {
				get {
					return (long)m_coin;
				}
				set {
					m_coin = (XorLong)value;
				}
			}

			public int areaId {
				get {
					return (int)m_areaId;
				}
				set {
					m_areaId = (XorInt)value;
				}
			}
		}
	}
}
