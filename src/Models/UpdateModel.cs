/*
 * Carries one time stamp from the server, exposed read-only as a DateTime.
 */
using System;

namespace President.Models {

	public class UpdateModel {
		[SerializableField("time")]
		// 時刻
		protected DateTime m_time;

		public DateTime time {
			get { return m_time; }
		}
	}
}
