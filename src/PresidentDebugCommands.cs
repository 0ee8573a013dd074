namespace President
{
	/// <summary>
	/// Debug switches read by the game. All are off, as in a release build.
	/// </summary>
	public static class PresidentDebugCommands
	{
		/// <summary>
		/// When on, Main shows no error dialogs at all.
		/// </summary>
		public static bool ignoreError = false;

		/// <summary>
		/// When on, buildings have no purchase limit.
		/// </summary>
		public static bool IgnoreBuyableCount = false;
	}
}
