namespace President.Models
{
	/// <summary>
	/// Ids of StaffDef rows that the code names directly.
	/// </summary>
	public static class StaffID
	{
		/// <summary>
		/// The office-worker specialist, whose face goes with the PvP supply message.
		/// </summary>
		public const int SYACHIKU = 1;
	}
}
