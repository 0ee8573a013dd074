using System.Diagnostics;

namespace President
{
	/// <summary>
	/// Trace lines of debug builds (the callers write them only under #if DEBUG).
	/// </summary>
	public static class Debugger
	{
		static readonly Logger logger = new Logger("debugger");

		[Conditional("DEBUG")]
		public static void Log(string message)
		{
			logger.Debug(message);
		}
	}
}
