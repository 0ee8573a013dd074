namespace President
{
    using System;
    using System.Collections;

    /// <summary>
    /// Brings an asset from its file into an AssetHolder for the AssetLoader: an asset that is
    /// neither cached (in its latest version) nor shipped in StreamingAssets is downloaded first
    /// (AssetDownloader), then the holder for its location type loads it. The loader steps the
    /// returned routine itself, so the waits here are ForceYields (once a frame).
    /// </summary>
    public class AssetManager : Singleton<AssetManager>
    {
        /// <summary>
        /// onResult gets null when context.assetHolder holds the loaded asset, else the reason it
        /// failed.
        /// </summary>
        public IEnumerator ProcessDownload(AssetDownloadingContext context, Action<string> onResult)
        {
            var location = context.location;

            bool download = string.IsNullOrEmpty(context.path) && !context.streamLoaded;
            // A cached file older than the latest version is deleted and downloaded again, as
            // AssetLoader.HasValidCache does for immediate loads.
            if (!download && !context.streamLoaded && AssetVersionManager.Instance.UpdateAvailable(location))
            {
                AssetVersionManager.Instance.DeleteCache(location);
                download = true;
            }

            if (download)
            {
                bool finished = false;
                bool succeeded = false;
                AssetDownloader.Instance.RequestDownload(location, (result) =>
                {
                    succeeded = result;
                    finished = true;
                });
                while (!finished)
                {
                    yield return new ForceYield();
                }
                if (!succeeded)
                {
                    onResult(string.Format("download failed: {0}", location));
                    yield break;
                }
            }

            var holder = AssetHolder.Create(location, context.loadingContext.label);
            var loading = holder.Load(location, context.loadingContext);
            while (loading.MoveNext())
            {
                yield return loading.Current;
            }

            context.assetHolder = holder;
            onResult(null);
        }
    }
}
