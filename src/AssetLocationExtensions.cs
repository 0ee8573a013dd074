using President;

namespace President{
    public static class AssetLocationExtensions{
        /// <summary>
        /// Forwards to the version manager singleton and yields 0 when no version is known.
        /// </summary>
        public static int GetLatestVersion(this AssetLocation location){
            return Singleton<AssetVersionManager>.Instance.GetLatestVersion(location);
        }
    }
}
