/*
 * Tracks, for each asset directory, the latest version from the remote version list and the asset
 * index with per-file versions, and compares them with what is stored locally. m_versionInfoList
 * holds directory versions and m_versions the loaded indexes. PlayerPrefs keeps the index version
 * last saved for each directory, and .version files beside cached assets keep each cached file's
 * version. LoadAssetIndex downloads every index that is newer than its saved version or not yet
 * loaded, raising OnIndexUpdated. UpdateAvailable compares a location's cached version with its
 * latest.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using UnityEngine;
using President.Models;
using President.Models.Apis;
using President.Assets;
using President.Networking;
using President.App;

namespace President
{
    public class AssetVersionInfo
    {
        [SerializableField("name")]
        private string m_name;
        public string name { get { return m_name; } }

        /// <summary>
        /// Stored as XorInt and cast to int on each read.
        /// </summary>
        [SerializableField("version")]
        private XorInt m_version;
        public int version { get { return (int)m_version; } }
    }

    public class AssetVersionManager : Singleton<AssetVersionManager>
    {
        private Logger logger;

        protected Dictionary<string, AssetIndex> m_versions;
        private List<AssetVersionInfo> m_versionInfoList;
        /// <summary>
        /// Memo of cached-file versions, keyed by the path handed to UpdateVersion, so a .version
        /// file is not reread from disk while its entry remains.
        /// </summary>
        protected Dictionary<string, int> m_cachedVersions;

        /// <summary>
        /// Raised after an index is replaced; old is null when the directory had no index loaded
        /// yet.
        /// </summary>
        public event System.Action<string, AssetIndex, AssetIndex> OnIndexUpdated = (name, old, current) => { };

        public AssetVersionManager()
        {
            this.logger = new Logger("asset.version");
            this.m_versions = new Dictionary<string, AssetIndex>();
            this.m_versionInfoList = new List<AssetVersionInfo>();
            this.m_cachedVersions = new Dictionary<string, int>();
        }

        public static readonly string VERSION_FILE_EXTENTION = ".version";
        /// <summary>
        /// Counts outstanding index downloads, plus one while LoadAssetIndex is iterating;
        /// isLoading is true while it is above zero.
        /// </summary>
        int loadingCount;
        public bool isLoading { get { return loadingCount > 0; } }
        public bool autoUpdate { get; set; }

        public void UpdateVersion(string cachePath, int version)
        {
            this.m_cachedVersions[cachePath] = version;
        }

        public void RequestUpdateIndex(Action<bool> onComplete)
        {
            // Automatic reloads from UpdateAssetVersionInfo stay off during the request. They come
            // back on only after the index load reports back, so a failed version fetch leaves
            // autoUpdate false.
            this.autoUpdate = false;
            new AssetBundleVersion().RequestWithRetry((error, _) =>
            {
                // An empty version list after the request counts as failure, as there is no
                // directory to load.
                if (error.hasError || this.m_versionInfoList.Count == 0)
                {
                    onComplete(false);
                }
                else
                {
                    this.LoadAssetIndex(succeeded =>
                    {
                        onComplete(succeeded);
                        this.autoUpdate = true;
                    });
                }
            }, 3, 0, 30);
        }

		/// <summary>
		/// Changes only the in-memory index entry. Nothing is saved, and the next download of that
		/// directory's index replaces the entry.
		/// </summary>
		public void SetVersionOnlyCurrentSession(AssetLocation location, int version)
		{
            var entry = GetEntry(location);
            if (entry != null)
            {
                entry.version = version;
            }
        }

        public void DeleteCache(AssetLocation location)
        {
            // Removes the cached file and its .version and .cache companions and the memo entry,
            // then calls the downloader's DeleteCache.
            if (System.IO.File.Exists(location.cachePath))
                System.IO.File.Delete(location.cachePath);
            if (System.IO.File.Exists(location.cachePath + VERSION_FILE_EXTENTION))
                System.IO.File.Delete(location.cachePath + VERSION_FILE_EXTENTION);
            if (System.IO.File.Exists(location.cachePath + ".cache"))
                System.IO.File.Delete(location.cachePath + ".cache");
            this.m_cachedVersions.Remove(location.cachePath);
            AssetDownloader.Instance.DeleteCache(location);
        }

        public bool UpdateAvailable(AssetLocation location)
        {
            var latestVersion = this.GetLatestVersion(location);
            var cachedVersion = this.GetCachedVersion(location);
            // Example: with no .version file the cached version is 0, and an index entry with
            // version 2 makes an update available; a location missing from the index has latest 0.
            return cachedVersion < latestVersion;
        }

        public int GetLatestVersion(AssetLocation location)
        {
            // Index locations are versioned by the remote directory list under their directory
            // name, other locations by their entry in that directory's loaded index; either falls
            // back to 0.
            if (location.type == AssetLocation.Type.INDEX)
            {
                var assetVersionInfo = this.m_versionInfoList.Find(x => { return x.name == location.directory; });
                return assetVersionInfo == null ? 0 : assetVersionInfo.version;
            }
            else
            {
                var entry = this.GetEntry(location);
                return entry == null ? 0 : entry.version;
            }
        }

        public int GetVersionForDirectory(string dir)
        {
            var info = this.m_versionInfoList.Where(x => { return x.name == dir; }).FirstOrDefault();
            return info != null ? info.version : 0;
        }

        public int GetCachedVersion(AssetLocation location)
        {
            // For index locations the cached version is the one saved in PlayerPrefs after the
            // last successful download.
            if (location.type == AssetLocation.Type.INDEX)
            {
                return this.GetIndexVersion(location.directory);
            }
            else
            {
                string cachePath = location.cachePath + VERSION_FILE_EXTENTION;
                try
                {
                    int version = 0;
                    if (this.m_cachedVersions.TryGetValue(cachePath, out version))
                    {
                        return version;
                    }
                    if (File.Exists(cachePath))
                    {
                        using (var BinaryReader = new BinaryReader(File.OpenRead(cachePath)))
                        {
                            // The .version file begins with a 32-bit integer, which BinaryReader
                            // reads as little-endian and which is then memoized. A missing file
                            // gives 0 without memoizing, and any read error gives 0.
                            version = BinaryReader.ReadInt32();
                        }
                        this.UpdateVersion(cachePath, version);
                        return version;
                    }
                    return version;
                }
                catch (Exception)
                {
                    return 0;
                }
            }
        }

        private AssetIndex.Entry GetEntry(AssetLocation location)
        {
            AssetIndex index;
            if (this.m_versions.TryGetValue(location.directory, out index))
            {
                // An empty file name cannot be looked up. It is reported through
                // Main.Instance.ReportError only once per session, guarded by the session flag,
                // and yields null.
                if(string.IsNullOrEmpty(location.fileName))
                {
                    if(!Session.current.isSendAssetHandleApplicationError)
                    {
                        string exceptionMessage = string.Empty;

                        if(!string.IsNullOrEmpty(location.baseName))
                        {
                            exceptionMessage += " baseName:" + location.baseName;
                        }

                        if(!string.IsNullOrEmpty(location.directory))
                        {
                            exceptionMessage += " directory:" + location.directory;
                        }

                        if(!string.IsNullOrEmpty(location.fileName))
                        {
                            exceptionMessage += " fileName:" + location.fileName;
                        }

                        if(!string.IsNullOrEmpty(location.hash))
                        {
                            exceptionMessage += " hash:" + location.hash;
                        }

                        Main.Instance.ReportError("location.fileName is null:" + exceptionMessage);

                        Session.current.isSendAssetHandleApplicationError = true;
                    }

                    return null;
                }

                return index.Get(location.fileName);
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Returns null when that directory's index has not been loaded.
        /// </summary>
        public string[] GetIds(string directoryName)
        {
            AssetIndex index;
            if (this.m_versions.TryGetValue(directoryName, out index))
            {
                return index.getIds();
            }
            else
            {
                return null;
            }
        }

        public void UpdateAssetVersionInfo(List<AssetVersionInfo> versionInfoList)
        {
            this.m_versionInfoList = versionInfoList;
            // Moves the "Def" entry to the front, so its index is requested first; List.Sort is
            // not stable, so the order among the other entries may change.
            this.m_versionInfoList.Sort((x, y) => (x.name == "Def" ? 0 : 1) - (y.name == "Def" ? 0 : 1));
            if (this.autoUpdate)
            {
                this.LoadAssetIndex();
            }
        }

        /// <summary>
        /// Returns the loading contexts of the indexes that had to be downloaded; with no directory
        /// list it returns null and reports false.
        /// </summary>
        public List<AssetLoadingContext> LoadAssetIndex(Action<bool> onComplete = null, Action<string> onPartialComplete = null)
        {
            if (this.m_versionInfoList.Count > 0)
            {
                var ret = new List<AssetLoadingContext>();
                var succeeded = true;
                // Raised before the loop so callbacks that finish inside it see a count above zero
                // and do not report early. After the loop, completion is reported at once if every
                // load has finished; otherwise the last asynchronous callback reports it.
                ++this.loadingCount;
                foreach (var info in this.m_versionInfoList){
                    var pInfo = info;
                    var context = this.UpdateVersion(info, s => {
                        onPartialComplete.SafeInvoke(pInfo.name);
                        // succeeded is shared by all callbacks, so one failed directory makes the
                        // combined result false.
                        succeeded &= s;
                        if (this.loadingCount <= 0) {
                            onComplete.SafeInvoke(succeeded);
                        };
                    });
                    if (context != null){
                        ret.Add(context);
                    }
                }
                --this.loadingCount;
                if (this.loadingCount <= 0){
                    onComplete.SafeInvoke(succeeded);
                }
                return ret;
            }
            else
            {
                onComplete.SafeInvoke(false);
                return null;
            }
        }

        private AssetLoadingContext UpdateVersion(AssetVersionInfo versionInfo, Action<bool> onComplete)
        {
            int version = this.LoadIndexVersion(versionInfo);
            // Example: saved version 3 and remote version 4 start a download; saved and remote
            // both at 4 still start one when the index is not in m_versions yet, as on the first
            // load of a session.
            if ((versionInfo.version > version) || (!this.m_versions.ContainsKey(versionInfo.name)))
            {
                return this.DownloadAssetIndex(versionInfo, onComplete);
            }
            else
            {
                onComplete.SafeInvoke(true);
                return null;
            }
        }

        private AssetLoadingContext DownloadAssetIndex(AssetVersionInfo versionInfo, Action<bool> onComplete)
        {
            var index = AssetLocation.AssetIndex(versionInfo.name, "index");
            ++this.loadingCount;
            return AssetLoader.Instance.LoadAsset(index, holder =>
            {
                --this.loadingCount;
                if (holder != null)
                {
                    if (holder.asset != null)
                    {
                        AssetIndex old = null;
                        this.m_versions.TryGetValue(versionInfo.name, out old);
                        // The index is taken out of the container before the holder is released,
                        // and m_versions keeps that reference.
                        var current = ((AssetIndexContainer)holder.asset).assetIndex;
                        this.m_versions[versionInfo.name] = current;
                        holder.Release("asset version");
                        // The version is saved only after a successful load, so after a failed
                        // load the old saved version remains and the index is downloaded again
                        // next time.
                        this.SaveIndexVersion(versionInfo);
                        this.OnIndexUpdated(versionInfo.name, old, current);
                        onComplete.SafeInvoke(true);
                    }
                    else
                    {
                        holder.Release("asset version");
                        logger.Error("index load failed:{0}", versionInfo.name);
                        onComplete.SafeInvoke(false);
                    }
                }
            }, "asset version", 0);
        }

        private void SaveIndexVersion(AssetVersionInfo versionInfo)
        {
            PlayerPrefs.SetInt(this.GetSaveKey(versionInfo.name), versionInfo.version);
            PlayerPrefs.Save();
        }

        private int LoadIndexVersion(AssetVersionInfo versionInfo)
        {
            return this.GetIndexVersion(versionInfo.name);
        }

        public int GetIndexVersion(string name)
        {
            return PlayerPrefs.GetInt(this.GetSaveKey(name), 0);
        }

        /// <summary>
        /// Returns the directory name unchanged, so the PlayerPrefs keys are the raw directory
        /// names.
        /// </summary>
        public string GetSaveKey(string name)
        {
            return name;
        }
    }
}
