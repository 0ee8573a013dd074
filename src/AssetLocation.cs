/*
 * Describes one downloadable asset and derives its URL and cache path from AssetDownloader. A
 * location holds its kind, directory, file name, expected Unity type, loading priority and flags.
 * Instances come from the static factories, each of which fixes a preset of type, asset type and
 * flags; PreDownload copies a location with a new priority. Equality, hashing and ordering all go
 * through the URL, so two locations with the same URL count as the same asset whatever their
 * flags. LoadingPriorityExtensions move a priority one step within fixed bounds.
 */
using System;
using System.IO;
using UnityEngine;

namespace President
{
    public static class LoadingPriorityExtensions
    {
        /// <summary>
        /// Adds one to the numeric priority but not past 5: a value of 2 becomes 3, while 5 stays
        /// 5.
        /// </summary>
        public static LoadingPriority LowerPriority(this LoadingPriority prio)
        {
            var value = (int)prio;
            if(value < 5)
            {
                value += 1;
            }
            return (LoadingPriority)value;
        }

        /// <summary>
        /// Subtracts one down to a floor of 1, so 3 becomes 2 and 1 stays 1; a value of 0 is mapped
        /// to IMMEDIATE instead.
        /// </summary>
        public static LoadingPriority UpperPriority(this LoadingPriority prio)
        {
            var value = (int)prio;
            if (value == 0)
            {
                return LoadingPriority.IMMEDIATE;
            }
            else if(value > 1)
            {
                value -= 1;
            }
            return (LoadingPriority)value;
        }
    }

    public class AssetLocation : IEquatable<AssetLocation>, IComparable<AssetLocation>
    {
        /// <summary>
        /// Lazily filled caches for url, partialPath and baseName; once set they are not recomputed
        /// for this instance.
        /// </summary>
        private string m_url;
        private string m_partialPathWithSuffix;
        private string m_baseName;

        private AssetLocation(Type type, string directory, string fileName, System.Type assetType, LoadingPriority priority = LoadingPriority.MIDDLE, bool encryption = false, bool dontCleanup = false, bool useFile = false)
        {
            this.type = type;
            this.assetType = assetType;
            this.directory = directory;
            this.fileName = fileName;
            this.priority = priority;
            this.encryption = encryption;
            this.dontCleanup = dontCleanup;
            this.useFile = useFile;
        }
        /// <summary>
        /// Asks the downloader on every read, so the answer follows downloads and cache deletions.
        /// </summary>
        public bool isCached { get { return AssetDownloader.Instance.IsCached(this); } }

        /// <summary>
        /// Only RAW_AUDIO locations count as shipped in StreamingAssets; GetPath uses this to
        /// choose the StreamingAssets path when nothing is cached.
        /// </summary>
        public bool isExistStreamingAssets { get { return this.type == Type.RAW_AUDIO; } }

        public string url{ get { return m_url ?? (m_url = AssetDownloader.Instance.GetURL(this)); } }
        /// <summary>
        /// Unlike url this is not cached. The downloader must also implement
        /// IAssetCachePathProvider, or the cast throws.
        /// </summary>
        public string cachePath { get { return ((IAssetCachePathProvider)AssetDownloader.Instance).GetCachePath(this); } }

        public override string ToString() { return directory + "/" + fileName; }

        public System.Type assetType { get; private set; }
        public Type type { get; private set; }
        /// <summary>
        /// With suffix always empty, directory "ui" and file "icon" give "ui/icon".
        /// </summary>
        public string partialPath { get { return m_partialPathWithSuffix ?? (m_partialPathWithSuffix = directory + "/" + fileName + suffix); } }
        public string directory { get; private set; }
        public string fileName { get; private set; }
        public string suffix { get {
                return string.Empty;
            }
        }
        /// <summary>
        /// The URL doubles as the identity used by Equals, GetHashCode and CompareTo.
        /// </summary>
        public string hash { get { return url; } }
        /// <summary>
        /// For example, "map.bundle" gives "map".
        /// </summary>
        public string baseName { get { return m_baseName ?? (m_baseName = Path.GetFileNameWithoutExtension(fileName)); } }
        public LoadingPriority priority { get; private set; }
        public bool encryption { get; private set; }
        public bool dontCleanup { get; private set; }
        public bool unloadUnusedAssets { get; private set; }
        public bool useFile { get; private set; }

        /// <summary>
        /// Where the asset is read from: its cache file when cached, its StreamingAssets file
        /// when it ships there (streamLoaded), otherwise empty, as it has to be downloaded first.
        /// newPath is the URL it is downloaded from, newPathL the local file the download goes to.
        /// </summary>
        public string GetPath(out string newPath, out string newPathL, out bool streamLoaded)
        {
            newPath = url;
            newPathL = cachePath;
            // isCached is read once, so the returned path and streamLoaded agree even if the cache
            // changes during the call.
            bool cached = isCached;
            streamLoaded = !cached && isExistStreamingAssets;
            if (cached)
            {
                return newPathL;
            }
            if (streamLoaded)
            {
                return Application.streamingAssetsPath + "/" + partialPath;
            }
            return string.Empty;
        }

        public static AssetLocation PrefabBundle(string directory, string filename)
        {
            return new AssetLocation(Type.ASSET_BUNDLE, directory, filename, typeof(object), LoadingPriority.HIGH);
        }

        /// <summary>
        /// Same as PrefabBundle, but with dontCleanup set; TextureBundle below also sets it, while
        /// MaterialBundle sets useFile instead.
        /// </summary>
        public static AssetLocation MapCharacterBundle(string directory, string filename)
        {
            return new AssetLocation(Type.ASSET_BUNDLE, directory, filename, typeof(object), LoadingPriority.HIGH, dontCleanup: true);
        }

        public static AssetLocation MaterialBundle(string directory, string filename)
        {
            return new AssetLocation(Type.ASSET_BUNDLE, directory, filename, typeof(object), LoadingPriority.HIGH, useFile: true);
        }

        public static AssetLocation SoundBundle(string directory, string filename, LoadingPriority priority = LoadingPriority.MIDDLE)
        {
            return new AssetLocation(Type.ASSET_BUNDLE, directory, filename, typeof(AudioClip), priority);
        }

        public static AssetLocation BGMURLBundle(string directory, string filename, LoadingPriority priority = LoadingPriority.MIDDLE)
        {
            return new AssetLocation(Type.ASSET_BUNDLE, directory, filename, typeof(TextAsset), priority);
        }

        public static AssetLocation RawAudioBundle(string directory, string filename, LoadingPriority priority = LoadingPriority.MIDDLE)
        {
            return new AssetLocation(Type.RAW_AUDIO, directory, filename, typeof(AudioClip), priority);
        }

        public static AssetLocation MultiPrefabBundle(string directory, string filename, LoadingPriority priority = LoadingPriority.MIDDLE)
        {
            return new AssetLocation(Type.MULTI_ASSET_BUNDLE, directory, filename, typeof(object), priority);
        }

        public static AssetLocation TextureBundle(string directory, string filename, LoadingPriority priority = LoadingPriority.MIDDLE)
        {
            return new AssetLocation(Type.ASSET_BUNDLE, directory, filename, typeof(Texture2D), priority, dontCleanup: true);
        }

        public static AssetLocation DefBundle(string directory, string filename)
        {
            // The only factory that turns encryption on; it keeps the default MIDDLE priority.
            return new AssetLocation(Type.ASSET_BUNDLE, directory, filename, typeof(object), encryption: true, useFile: true);
        }

        public static AssetLocation AssetIndex(string directory, string filename)
        {
            return new AssetLocation(Type.INDEX, directory, filename, typeof(object), useFile: true);
        }

        public static AssetLocation PreDownload(AssetLocation loc, LoadingPriority priority)
        {
            // Copies type, names, asset type and encryption, but resets dontCleanup and useFile to
            // false.
            return new AssetLocation(loc.type, loc.directory, loc.fileName, loc.assetType, priority, loc.encryption, false, false);
        }

        /// <summary>
        /// A null other compares unequal; in CompareTo a null other throws, because other.hash is
        /// dereferenced.
        /// </summary>
        public bool Equals(AssetLocation other) { return other != null && this.hash.Equals(other.hash); }

        public override int GetHashCode() { return this.hash.GetHashCode(); }

        public override bool Equals(object obj) { return this.Equals(obj as AssetLocation); }


        public int CompareTo(AssetLocation other)
        {
            return this.hash.CompareTo(other.hash);
        }

        /// <summary>
        /// Mutates this instance in place and returns it, so every holder of the same reference
        /// sees the new priority.
        /// </summary>
        public AssetLocation ChangePriority(LoadingPriority priority)
        {
            this.priority = priority;
            return this;
        }

        public enum Type
        {
            ASSET_BUNDLE,
            ASSET_BUNDLE_AUTORELEASE,
            MULTI_ASSET_BUNDLE,
            INDEX,
            RAW_AUDIO
        }
    }
}
