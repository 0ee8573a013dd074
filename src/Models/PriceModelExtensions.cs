using System.Collections.Generic;

namespace President.Models
{
	public static class PriceModelExtensions
	{
		/// <summary>
		/// The parts of the price in the order of PriceModel.GetIcons: coin, gold and points when
		/// above zero, then one part per item.
		/// </summary>
		public static IEnumerable<PriceSpriteRepresentation> GetPriceSpriteRepresentations(this PriceModel price)
		{
			if ((long)price.coin > 0L)
			{
				yield return new CoinSpriteRepresentation(price.coin);
			}
			if ((int)price.gold > 0)
			{
				yield return new GoldSpriteRepresentation(price.gold);
			}
			if ((long)price.point > 0L)
			{
				yield return new PointSpriteRepresentation(price.point);
			}
			foreach (var item in price.items)
			{
				yield return new ItemSpriteRepresentation(item);
			}
		}
	}
}
