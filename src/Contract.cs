using System;

namespace President
{
	/// <summary>
	/// Checks used by the test suites; a broken condition throws, which the test runner counts as
	/// a failure.
	/// </summary>
	public static class Contract
	{
		public static void Assert(bool condition, string message)
		{
			if (!condition)
			{
				throw new InvalidOperationException("Contract failed: " + message);
			}
		}
	}
}
