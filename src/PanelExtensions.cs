using President;
using President.Grid;
using President.Models;

public static class PanelExtensions
{
	/// <summary>
	/// The user of the city on screen, the one the panel acts for.
	/// </summary>
	public static UserModel GetCurrentUser(this Panel panel)
	{
		return SingletonBehaviour<GridFacade>.Instance.currentUser;
	}
}
