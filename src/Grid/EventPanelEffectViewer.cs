namespace President.Grid
{
	/// <summary>
	/// The mode while an event panel's effect plays over the city: the city takes no input.
	/// </summary>
	public class EventPanelEffectViewer : GridManipulator
	{
	}
}
