using System;

namespace President.Views
{
	/// <summary>
	/// Panel marker read by PanelManager. Showing a panel of this type clears the grid selection first.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class, Inherited = true, AllowMultiple = false)]
	public class UnselectGridAttribute : Attribute
	{
	}
}
