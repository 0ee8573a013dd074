using System;

namespace President.Views
{
	/// <summary>
	/// Panel marker read by PanelManager. Showing a panel of this type hides the other panels for as long as it is shown.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class, Inherited = true, AllowMultiple = false)]
	public class HideOthersAttribute : Attribute
	{
	}
}
