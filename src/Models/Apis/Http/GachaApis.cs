using System.Collections.Generic;
using President.Networking;

namespace President.Models.Apis
{
	/// <summary>
	/// Draws a gacha paid with gold. gold is the player's gold as the client sees it and needGold
	/// the price shown, so the server can refuse when they disagree with its own.
	/// </summary>
	[EntryPoint("/gacha/draw")]
	public class GachaDraw : Api<GachaDrawModel>
	{
		[PostParam("gachaId")]
		protected int m_gachaId;
		[PostParam("gachaSetIds")]
		protected List<int> m_gachaSetIds;
		[PostParam("gold")]
		protected int m_gold;
		[PostParam("needGold")]
		protected int m_needGold;

		public GachaDraw(int gachaId, List<int> gachaSetIds, int gold, int needGold)
		{
			m_gachaId = gachaId;
			m_gachaSetIds = gachaSetIds;
			m_gold = gold;
			m_needGold = needGold;
		}
	}

	/// <summary>
	/// Draws a gacha paid with its item.
	/// </summary>
	[EntryPoint("/gacha/draw-price")]
	public class GachaDrawPrice : Api<GachaDrawModel>
	{
		[PostParam("gachaId")]
		protected int m_gachaId;
		[PostParam("gachaSetIds")]
		protected List<int> m_gachaSetIds;

		public GachaDrawPrice(int gachaId, List<int> gachaSetIds)
		{
			m_gachaId = gachaId;
			m_gachaSetIds = gachaSetIds;
		}
	}
}
