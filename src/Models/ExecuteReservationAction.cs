/*
 * Action that runs a stored reservation of the current session. Only the reservation id is
 * serialized, and the reservation is looked up again in currentSession.reservations on every
 * access. Prepare locks and prepares it, and execute runs it and removes it from the list. An
 * unknown id makes both steps no-ops that still succeed.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

namespace President.Models
{
  [PresidentAction(ActionType.Reserve_execute)]
  [MultiPlayAction(false)]
  public class ExecuteReservationAction : PresidentAction
  {
    [SerializableField("userMultiAreaReserveId")]
    protected int m_reservationId;

    public ExecuteReservationAction()
      : base()
    {
    }

    public ExecuteReservationAction(Reservation reservation)
      : base()
    {
      m_reservationId = reservation.id;
    }

    Reservation reservation
    {
      get
      {
        // Yields null once ExecuteImpl has removed the reservation.
        return currentSession.reservations.FirstOrDefault(x => x.id == m_reservationId);
      }
    }

    public override bool PrepareImpl(UserModel user)
    {
      if(reservation != null)
      {
        Lock(reservation);
        reservation.Prepare(currentSession);
      }
      return true;
    }

    public override bool ExecuteImpl(UserModel user)
    {
      if(reservation != null)
      {
        reservation.Execute(currentSession);
        currentSession.reservations.Remove(reservation);
      }
      return true;
    }
  }

  static class ExecuteReservationActionExtensions
  {
    public static ExecuteReservationAction ExecuteReservation(this UserModel user, Reservation reservation)
    {
      return user.Execute(new ExecuteReservationAction(reservation));
    }
  }
}
