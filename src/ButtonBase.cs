using UnityEngine;

/// <summary>
/// A control that is clicked: PanelBase calls OnClick when a touch that began on it ends on it.
/// A click counts as a click on the panel (PanelBase.isUiClicked) unless DisablePanelClick.
/// </summary>
public abstract class ButtonBase : Control
{
	/// <summary>
	/// The button clicked last, whichever it was.
	/// </summary>
	public static ButtonBase LastClickButton { get; private set; }

	public bool DisablePanelClick = false;

	/// <summary>
	/// sender is the object the click came through (the panel, or the grid input).
	/// </summary>
	public virtual void OnClick(GameObject sender)
	{
		LastClickButton = this;
	}
}
