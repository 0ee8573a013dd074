using President.Models.Defs;

namespace President
{
	/// <summary>
	/// Constants of the gacha stage. MOB_TYPE_ALLY is the type of the mobs that walk onto a road
	/// revealed by the gacha: the town's people.
	/// </summary>
	public static class PaperConst
	{
		public const MobType MOB_TYPE_ALLY = MobType.HUMAN;
	}
}
