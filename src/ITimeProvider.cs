/*
 * Clock with a validity flag, a time getter, and normal and forced setters for the authorized
 * time.
 */
using System;

namespace President {
	public interface ITimeProvider {

		bool isValid { get; }

		DateTime GetTime();
		void SetAuthorizedTime(DateTime time);
		void ForceSetAuthorizedTime(DateTime time);
	}
}
