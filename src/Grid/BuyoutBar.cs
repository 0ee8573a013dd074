using UnityEngine;

namespace President.Grid
{
	/// <summary>
	/// The bar over a building waiting after a buyout or while it recovers; it stands by tinted
	/// in the colour given.
	/// </summary>
	public class BuyoutBar : BuildingBar
	{
		public void PlayBuyoutStandBy(Color color)
		{
			foreach (var sprite in GetComponentsInChildren<tk2dBaseSprite>(true))
			{
				sprite.color = color;
			}
		}
	}
}
