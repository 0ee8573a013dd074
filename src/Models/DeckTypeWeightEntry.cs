/*
 * Serializable weight for a building type, exposed read-only through IHasRate.
 */
namespace President.Models
{
	public class DeckTypeWeightEntry : IHasRate
	{
		[SerializableField("type")]
		public Def<President.Models.Defs.BuildingTypeDef>.Ref type;

		[SerializableField("rate")]
		public float rate;

		float IHasRate.rate { get { return rate; } }

	}
}
