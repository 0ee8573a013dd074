/*
 * Keeps a per-API region table, an asset region and a service-end flag, all filled in by one
 * retried region request. RequestApiRegions sends that request. On success it stores the asset
 * region, merges each API/region pair into the table and sets the flag, then invokes the callback.
 * GetRegion returns null for any API that has no entry yet.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using President.Models;
using President.Models.Apis;
using President.Networking;

namespace President
{
	public class ApiRegionManager : SingletonBehaviour<ApiRegionManager>
	{
		private Dictionary<string, string> regions = new Dictionary<string, string>();
		private string m_assetRegion = null;
		private bool m_serviceEnd = false;

		public string assetRegion
		{
			get { return m_assetRegion; }
		}

		public bool serviceEnd
		{
			get { return m_serviceEnd; }
		}

		public string GetRegion(string api)
		{
			string region = null;
			regions.TryGetValue(api, out region);
			return region;
		}

		private void SetRegions(ApiRegionModel[] apiRegions)
		{
			foreach (var apiRegion in apiRegions)
			{
				SetRegion(apiRegion);
			}
		}

		private void SetRegion(ApiRegionModel apiRegion)
		{
			// A later pair for the same API overwrites the earlier one rather than throwing a
			// duplicate-key error.
			if (regions.ContainsKey(apiRegion.api))
			{
				regions[apiRegion.api] = apiRegion.region;
			}
			else
			{
				regions.Add(apiRegion.api, apiRegion.region);
			}
		}

		public void RequestApiRegions(Action<Error> onComplete)
		{
			var req = new Region();
			req.RequestWithRetry((error, model) =>
			{
				// On an error or a missing list, no state changes, but the callback still receives
				// the error.
				if (error.hasError || model.apiRegions == null)
				{
					onComplete.Invoke(error);
				}
				else
				{
					m_assetRegion = model.region;
					SetRegions(model.apiRegions);
					m_serviceEnd = model.serviceEnd;
					onComplete.Invoke(error);
				}
			});
		}
	}
}
