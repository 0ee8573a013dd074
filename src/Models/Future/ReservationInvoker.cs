/*
 * Runs pending reservations. The first one that is not a NoneReservation, should be processed now
 * and is not locked becomes an immediate event, and Take executes it for the user it names.
 */
using System;
using System.Linq;
using UnityEngine;

namespace President.Models.Future
{
	public class ReservationInvoker : Takable<Reservation>
	{
		private Session m_session;
		UserModel m_user;

		public ReservationInvoker(Session session)
		{
			m_session = session;
			m_user = session.user;
		}

		protected override void Take(Reservation reservation)
		{
			var user = m_session.RetrieveUser(reservation.userId);

			user.ExecuteReservation(reservation);
		}

		protected override Event GetNextEvent()
		{
			var r = m_session.reservations.FirstOrDefault(x => !(x is NoneReservation) && x.ShouldProcess(m_session) && !x.IsLocked());
			return r != null ? new Event(TimeProvider.time, r) : Never;
		}
	}

}
