using System.IO;
using UnityEngine;

namespace President
{
	/// <summary>
	/// The downloaded asset cache (AssetDownloader keeps its files under
	/// Application.temporaryCachePath).
	/// </summary>
	public static class CacheUtil
	{
		/// <summary>
		/// Deletes every cached file and folder, so the assets are downloaded again; the callers
		/// reboot right after.
		/// </summary>
		public static void DeleteCache()
		{
			var root = new DirectoryInfo(Application.temporaryCachePath);
			if (!root.Exists)
			{
				return;
			}
			foreach (var directory in root.GetDirectories())
			{
				directory.Delete(true);
			}
			foreach (var file in root.GetFiles())
			{
				file.Delete();
			}
		}
	}
}
