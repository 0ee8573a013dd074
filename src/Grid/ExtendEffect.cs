namespace President.Grid
{
	/// <summary>
	/// The mode while the effect of extending the area plays: the city takes no input.
	/// </summary>
	public class ExtendEffect : GridManipulator
	{
	}
}
