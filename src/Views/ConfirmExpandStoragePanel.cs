namespace President.Views
{
	/// <summary>
	/// Asks to confirm expanding the item or building storage for gold: the message, the gold
	/// it costs and the gold the player has.
	/// </summary>
	public class ConfirmExpandStoragePanel : ConfirmGoldPanel
	{
		public enum ExpandStorageType
		{
			ITEM,
			BUILDING,
		}

		/// <summary>
		/// Which storage is expanded.
		/// </summary>
		public ExpandStorageType type { get; set; }
	}
}
