using System;

namespace President.Views
{
	/// <summary>
	/// Panel marker read by PanelManager. Panels of this type never blur the grid behind them.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class, Inherited = true, AllowMultiple = false)]
	public class DontUseBlurAttribute : Attribute
	{
	}
}
