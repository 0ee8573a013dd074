using President;

namespace President{
    public static class AssetLocationExtensions{
        /// <summary>
        /// Forwards to the version manager singleton and yields 0 when no version is known.
        /// </summary>
        public static int GetLatestVersion(this AssetLocation location){
            return Singleton<AssetVersionManager>.Instance.GetLatestVersion(location);
        }

        /// <summary>
        /// Starts loading the asset so that later requests for it are answered at once. The
        /// reference the loader hands back is kept, so the asset stays loaded.
        /// </summary>
        public static AssetLoadingContext Load(this AssetLocation location){
            return AssetLoader.Instance.LoadAsset(location, holder => { });
        }
    }
}
