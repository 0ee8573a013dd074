using System;

namespace President.Views
{
	/// <summary>
	/// Panel marker read by PanelManager. Showing a panel of this type leaves the grid input unlocked.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class, Inherited = true, AllowMultiple = false)]
	public class DontLockGridInputAttribute : Attribute
	{
	}
}
