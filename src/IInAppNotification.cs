/*
 * Notification holding a settable timestamp, a PassportModel, a message, and a touch check for a
 * Session.
 */
using System;
using President.Models;

namespace President {
	public interface IInAppNotification {

		DateTime notifiedAt 		{ get; set; }
		PassportModel GetPassport();
		string GetMessage ();
		bool IsTouchable (Session session);

	}
	
}
