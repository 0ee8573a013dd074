/*
 * Base for reservations stored with an id, an owner user id and an int type that selects the
 * subclass. Prepare and Execute do nothing here and are overridden by subclasses. ShouldProcess
 * returns false for a user the session cannot find, true for Session.current's own user, and
 * otherwise true only for NPC users.
 */
using System;

namespace President.Models
{
	/// <summary>
	/// ゲーム内のイベントキー。加算するコインや、マスターデータから発動する確定イベント。
	/// これをしたらコインを減らす、などの条件を示している。
	/// </summary>
	[SuperClass(typeof(ReservationType), "type", SuperClassAttribute.Type.INT)]
	public class Reservation : ILockable
	{
		[SerializableField("reserveId")] protected int m_id;
		[SerializableField("userId")] protected int m_userId;
		
		/// <summary>
		/// Only the user's id is kept, not the user object.
		/// </summary>
		public Reservation(UserModel user) { m_userId = user.id; }
		public Reservation() {}

		public virtual void Prepare(Session session) {}
		public virtual void Execute(Session session) {}

		private Locker m_locker = new Locker().SetLabel("reservation");
		public Locker locker { get { return m_locker; } }

		/// <summary>
		/// 予約のID。
		/// </summary>
		public int id { get { return m_id; } }

		/// <summary>
		/// 予約の所有ユーザーのID.
		/// </summary>
		public int userId { get { return m_userId; } }

		public bool ShouldProcess(Session session)
		{
			var user = session.RetrieveUser(m_userId);
			if(user == null){ return false; }

			// 自分が能動的にやった予約は、アプリ側で直接呼ぶ。
			if(user == Session.current.user) { return true; }

			return user.isNpc;
		}
	}

	/// <summary>
	/// 何もしない予約。
	/// </summary>
	[SubClass(ReservationType.NONE)]
	public class NoneReservation : Reservation
	{
		public NoneReservation() { }
	}
}
