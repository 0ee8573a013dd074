using System;
using System.Collections.Generic;
using President.Networking;
using President.Models.Apis.Responses;

namespace President.Models.Apis
{
	/// <summary>
	/// Starts saving the layout of count buildings; the answer says how many go in one request
	/// and how long to wait between them.
	/// </summary>
	[EntryPoint("/layouts/start")]
	public class LayoutStart : Api<LayoutStartModel>
	{
		[PostParam("count")]
		protected int m_count;

		public LayoutStart(int count)
		{
			m_count = count;
		}
	}

	/// <summary>
	/// One batch of the layout, with the city totals it gives.
	/// </summary>
	[EntryPoint("/layouts/update")]
	public class LayoutUpdate : Api<LayoutUpdateModel>
	{
		[PostParam("buildings")]
		protected List<LayoutBuildingModel> m_buildings;
		[PostParam("people")]
		protected long m_people;
		[PostParam("maxCoin")]
		protected long m_maxCoin;
		[PostParam("increaseTime")]
		protected TimeSpan m_increaseTime;

		public LayoutUpdate(List<LayoutBuildingModel> buildings, long people, long maxCoin, TimeSpan increaseTime)
		{
			m_buildings = buildings;
			m_people = people;
			m_maxCoin = maxCoin;
			m_increaseTime = increaseTime;
		}
	}
}
