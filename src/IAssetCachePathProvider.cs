/*
 * Maps an AssetLocation to the string path of its cache.
 */
namespace President {

	public interface IAssetCachePathProvider {

		string GetCachePath(AssetLocation location);
	}
}
