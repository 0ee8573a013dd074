namespace President {
	/// <summary>
	/// Set while master data is being validated: lookups that would otherwise log and carry on
	/// then throw, and Def tables validate their rows when loaded.
	/// </summary>
	public static class ValidationContext {

		public static bool enabled;
	}
}
