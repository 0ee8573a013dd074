using UnityEngine;

namespace President.Title
{
	/// <summary>
	/// The title screen's scene object: it exists while the title is shown, so the settings
	/// screen knows whether closing it returns to the title or to the game.
	/// </summary>
	public class TitleController : SingletonBehaviour<TitleController>
	{
	}
}
