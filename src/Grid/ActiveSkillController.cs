namespace President.Grid
{
	/// <summary>
	/// Settings of the active-skill presentation. WAIT_LOAD_ASSET: its effect assets are queued
	/// and waited for, not loaded at once (the loaders are asked with requestImmediate false).
	/// </summary>
	public static class ActiveSkillController
	{
		public const bool WAIT_LOAD_ASSET = true;
	}
}
