using UnityEngine;

namespace President.Grid
{
	/// <summary>
	/// On the gold mine building of a gold mine surprise: a tap on the mine is a tap on the
	/// surprise (host), which sets the player's visitor digging.
	/// </summary>
	public class GoldMineController : BuildingHandler
	{
		public SurpriseGoldMine host;

		public override void OnTap()
		{
			if (host != null)
			{
				host.OnTapped();
			}
		}
	}
}
