using System.Collections.Generic;
using System.Linq;
using President;
using President.Models;
using President.Models.Defs;

/// <summary>
/// Fetches building assets into the download cache ahead of need, so the city does not wait for
/// them when it is shown: the buildings of a login (and the area being entered), the buildings a
/// new level rewards, or a whole city before it starts (PreDownloadBuildings, with progress).
/// </summary>
public static class AssetPreDownloader
{
	private static List<AssetDownloadingContext> s_contexts = new List<AssetDownloadingContext>();
	private static HashSet<AssetLocation> s_requested = new HashSet<AssetLocation>();
	private static int s_loading;

	/// <summary>
	/// True while a download started here is running.
	/// </summary>
	public static bool isLoading { get { return s_loading > 0; } }

	public static IProgressable[] progresses { get { return s_contexts.Cast<IProgressable>().ToArray(); } }

	/// <summary>
	/// Forgets what was requested; downloads still running go on.
	/// </summary>
	public static void Reset()
	{
		s_contexts.Clear();
		s_requested.Clear();
		s_loading = 0;
	}

	public static void Download(UserModel self, Buildings buildings, AreaModel area = null)
	{
		Request(LocationsOf(buildings), LoadingPriority.LOW);
	}

	/// <summary>
	/// The buildings the level rewards; in the background at background priority, else at a low
	/// one.
	/// </summary>
	public static void Download(LevelDef level, bool background)
	{
		if (level == null)
		{
			return;
		}
		var locations = level.rewards.OfType<BuildingReward>()
			.Where(r => r.building != null && r.building.building != null)
			.SelectMany(r => r.building.building.allAssets)
			.SelectMany(t => new[] { t.first, t.second });
		Request(locations, background ? LoadingPriority.BACKGROUND : LoadingPriority.LOW);
	}

	public static void PreDownloadBuildings(Buildings buildings)
	{
		Request(LocationsOf(buildings), LoadingPriority.HIGH);
	}

	private static IEnumerable<AssetLocation> LocationsOf(Buildings buildings)
	{
		if (buildings == null)
		{
			yield break;
		}
		foreach (var building in buildings)
		{
			foreach (var t in building.GetRequiredAssets())
			{
				yield return t.first;
				yield return t.second;
			}
		}
	}

	private static void Request(IEnumerable<AssetLocation> locations, LoadingPriority priority)
	{
		var list = locations.Where(l => l != null && s_requested.Add(l))
			.Select(l => AssetLocation.PreDownload(l, priority))
			.ToList();
		if (list.Count == 0 || SingletonBehaviour<AssetDownloader>.Instance == null)
		{
			return;
		}
		s_loading++;
		s_contexts.AddRange(SingletonBehaviour<AssetDownloader>.Instance.RequestDownload(list, (succeeded) =>
		{
			if (s_loading > 0)
			{
				s_loading--;
			}
		}));
	}
}
