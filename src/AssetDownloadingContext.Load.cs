namespace President
{
    /// <summary>
    /// A download made for a load of the AssetLoader: where the asset is read from (see
    /// AssetLocation.GetPath), the load it serves, and the holder the AssetManager loaded.
    /// </summary>
    public partial class AssetDownloadingContext
    {
        public AssetDownloadingContext(string path, AssetLoadingContext loadingContext, string newPath, string newPathL, bool streamLoaded)
        {
            this.location = loadingContext.location;
            this.priority = (int)loadingContext.location.priority;
            this.path = path;
            this.loadingContext = loadingContext;
            this.newPath = newPath;
            this.newPathL = newPathL;
            this.streamLoaded = streamLoaded;
        }

        /// <summary>
        /// The file the asset is read from; empty while it has to be downloaded.
        /// </summary>
        public string path { get; private set; }

        public AssetLoadingContext loadingContext { get; private set; }

        /// <summary>
        /// The URL the asset is downloaded from.
        /// </summary>
        public string newPath { get; private set; }

        /// <summary>
        /// The local file the download is saved to.
        /// </summary>
        public string newPathL { get; private set; }

        /// <summary>
        /// The asset ships in StreamingAssets and is read from there.
        /// </summary>
        public bool streamLoaded { get; private set; }

        /// <summary>
        /// The loaded holder, set by the AssetManager when the load succeeded.
        /// </summary>
        public AssetHolder assetHolder { get; set; }
    }
}
