using System;

namespace President.Views
{
	/// <summary>
	/// Panel marker read by PanelManager. While PanelManager is locked (the city is not ready yet), a request to show a panel of this type is dropped: the panel is created and closed again at once.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class, Inherited = true, AllowMultiple = false)]
	public class IgnoreWhenNotReadyAttribute : Attribute
	{
	}
}
