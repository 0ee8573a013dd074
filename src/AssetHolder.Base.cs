/*
 * Reference-counted wrappers for loaded assets, plus shared helpers that turn a cached, optionally
 * encrypted, zlib-compressed file into an AssetBundle. Create picks a concrete holder from the
 * location type and the loader drives its Load coroutine. AssetLoadingContext.Finish and
 * AssetLoader adjust the holder's count through Acquire and Release. Decompression first writes a
 * ".cache" copy in DecompressToFile, and Decompress reads bytes into memory only when that copy is
 * missing or file use is not wanted. CreateBundle then builds the bundle from those bytes or
 * straight from the backing-store file, and records which one in useFile so Unload can give the
 * file slot back.
 */
namespace President
{
    using System;
    using UnityEngine;
    using System.IO;
    using System.Collections;
    using System.Collections.Generic;
    using Ionic.Zip;

    public abstract class AssetHolder
    {
        /// <summary>
        /// Shared empty holder handed to observers when a load fails or times out; it has no asset,
        /// so HasValidAsset returns false.
        /// </summary>
        public static readonly AssetHolder NULL = new NullHolder();

        public event Action OnUnload; 
        /// <summary>
        /// Starts at 1 for the creator's reference; Release hands the holder to AssetLoader.Unload
        /// only when it reaches exactly 0.
        /// </summary>
        private int m_refCount;
        public AssetLocation location { get; private set; }
        public string hash { get; private set; }

        public UnityEngine.Object asset
        {
            get;
            protected set;
        }

        /// <summary>
        /// Describes the decompressed ".cache" file behind a bundle, as produced by
        /// DecompressToFile.
        /// </summary>
        public class BackingStore
        {
            /// <summary>
            /// 이 클래스(AssetHolder)에서 해당 파일을 지울 수 있는가?
            /// ex. File.Delete(path)
            /// </summary>
            public bool shouldRemoveBackingStore;

            /// <summary>
            /// AssetBundle을 로드하지 못하더라도
            /// 백킹스토어를 사용할 수 있습니다.
            /// </summary>
            public bool hasBackingStore;

            /// <summary>
            /// 백킹스토어의 패스
            /// </summary>
            public string path;
        }

        public BackingStore backingStore
        {
            get;
            protected set;
        }

        /// <summary>
        /// True when the bundle was opened from the backing-store file rather than from memory; set
        /// by CreateBundle and read by Unload to give back the AssetLoader.fileCount slot.
        /// </summary>
        public bool useFile
        {
            get;
            private set;
        }

        List<string> m_labels;

        protected AssetHolder()
        {
            m_refCount = 1;
            m_labels = new List<string>();

            // A no-op handler is attached at construction so Unload can raise OnUnload without a
            // null check.
            OnUnload = delegate {
                return;
            };
        }

        /// <summary>
        /// Labels are recorded only when DEBUG_ASSET_LEAK is defined; otherwise calls to these
        /// methods are dropped and ToString shows an empty label list.
        /// </summary>
        [System.Diagnostics.Conditional("DEBUG_ASSET_LEAK")]
        void AddLabel(string label)
        {
            m_labels.Add(label);
        }

        [System.Diagnostics.Conditional("DEBUG_ASSET_LEAK")]
        void RemoveLabel(string label)
        {
            m_labels.Remove(label);
        }

        public virtual bool HasValidAsset()
        {
            return asset != null;
        }

        public override string ToString()
        {
            return string.Format("{0}, {1}", this.asset, m_labels.Dumped());
        }

        /// <summary>
        /// The label plays no part in the count; each call adds exactly one reference.
        /// </summary>
        public void Acquire(string label)
        {
            m_refCount += 1;
        }

        public void Release(string label)
        {
            // Example: a holder finished for two observers sits at 2; two Release calls bring it
            // to 0 and pass it to AssetLoader.Unload, which unloads it and drops it from the
            // loaded table.
            m_refCount -= 1;

            // With no loader instance the count still drops, but nothing is unloaded.
            if (AssetLoader.hasInstance)
            {
                if (m_refCount == 0)
                {
                    if (AssetLoader.Instance)
                    {
                        AssetLoader.Instance.Unload(this);
                    }
                }
            }
        }

        /// <summary>
        /// Unlike Release, this only queues the label on the loader; the count drops during the
        /// loader's next Update.
        /// </summary>
        public void RequestRelease(string label = AssetLoader.defaultLabel)
        {
            if (AssetLoader.Instance)
            {
                AssetLoader.Instance.RequestUnload(this, label);
            }
        }

        public virtual void Unload()
        {
            // Balances the increment made in CreateBundle when the bundle was opened from a file.
            if (useFile && AssetLoader.Instance)
            {
                AssetLoader.Instance.fileCount -= 1;
            }

            OnUnload();
        }

        /// <summary>
        /// Without force, only a backing store that exists and is marked removable (the temporary
        /// file made from an encrypted source) is deleted. Force is used when bundle creation
        /// fails, so a corrupt cache file is not reused. Delete errors are reported and swallowed.
        /// </summary>
        protected void RemoveBackingStore(bool force = false)
        {
            if (force ||
                (backingStore.hasBackingStore &&
                backingStore.shouldRemoveBackingStore))
            {
                try
                {
                    File.Delete(backingStore.path);
                }
                catch (Exception ex)
                {
                    ExceptionDebugger.DetectUnsupportedException(ex);
                }
            }
        }

        public abstract IEnumerator Load(AssetLocation location, AssetLoadingContext context);

        public void SetLocation(AssetLocation loc)
        {
            location = loc;
        }

        public void SetHash(string hash)
        {
            this.hash = hash;
        }

        /// <summary>
        /// ASSET_BUNDLE and ASSET_BUNDLE_AUTORELEASE share one holder class and differ only in the
        /// autoRelease flag. The location and its hash are copied onto the holder so
        /// AssetLoader.Unload can find it by hash.
        /// </summary>
        public static AssetHolder Create(AssetLocation location, string label)
        {
            AssetHolder holder = null;

            if (location.type == AssetLocation.Type.ASSET_BUNDLE)
            {
                holder = new SingleAssetBundleHolder(location.assetType, false);
            }
            else if (location.type == AssetLocation.Type.ASSET_BUNDLE_AUTORELEASE)
            {
                holder = new SingleAssetBundleHolder(location.assetType, true);
            }
            else if (location.type == AssetLocation.Type.INDEX)
            {
                holder = new AssetIndexHolder();
            }
            else if (location.type == AssetLocation.Type.RAW_AUDIO)
            {
                holder = new BGMAssetHolder();
            }
            else if (location.type == AssetLocation.Type.MULTI_ASSET_BUNDLE)
            {
                holder = new MultiAssetBundleHolder(location.assetType);
            }

            holder.SetLocation(location);
            holder.SetHash(location.hash);
            return holder;
        }

        public static BackingStore DecompressToFile(string path, bool encryption)
        {
            bool ok = false;
            bool tempFile = false;
            // Example: "bundles/map.unity3d" decompresses to "bundles/map.unity3d.cache" beside
            // it.
            var returnPath = path + ".cache";

            // Encrypted input is decrypted and decompressed again on every call, and the result is
            // marked for deletion. Unencrypted input reuses an existing ".cache" file as it is.
            if (encryption)
            {
                byte[] buf = System.IO.File.ReadAllBytes(path);
                buf = Cipher.DecryptRJ128Byte(Cipher.ASSET_HASH, Cipher.ASSET_IV_128, buf);
                ok = FastZlib.UncompressToFile(buf, returnPath);
                tempFile = true;
            }
            else if (!System.IO.File.Exists(returnPath))
            {
                ok = FastZlib.UncompressFileToFile(path, returnPath);
            }
            else
            {
                ok = true;
            }

            // On failure the path is null and hasBackingStore is false, so Decompress falls back
            // to reading the source file.
            return new BackingStore
            {
                shouldRemoveBackingStore = tempFile,
                hasBackingStore = ok,
                path = ok ? returnPath : null,
            };
        }

        /// <summary>
        /// Reads the already decompressed copy when there is one; otherwise it decrypts and
        /// decompresses the source at cachePath in memory.
        /// </summary>
        public static byte[] Decompress(BackingStore backingStore, string cachePath, bool encryption)
        {
            if (backingStore.hasBackingStore)
            {
                return System.IO.File.ReadAllBytes(backingStore.path);
            }
            else {
                return Decompress(cachePath, encryption);
            }
        }

        public static byte[] Decompress(string path, bool encryption)
        {
            if (encryption)
            {
                // The whole file is read in one call, so its length has to fit in an int.
                var length = new System.IO.FileInfo(path).Length;

                using (var reader = new System.IO.BinaryReader(System.IO.File.OpenRead(path)))
                {
                    var zippedBuffer = reader.ReadBytes((int)length);

                    if (encryption) {
                        zippedBuffer = Cipher.DecryptRJ128Byte(Cipher.ASSET_HASH, Cipher.ASSET_IV_128, zippedBuffer);
                    }

                    zippedBuffer = FastZlib.Uncompress(zippedBuffer);

                    return zippedBuffer;
                }
            }
            else {
                return FastZlib.Uncompress(File.ReadAllBytes(path));
            }
        }

        /// <summary>
        /// Runs CreateBundle with immediate set. That path never waits, so stepping it to the end
        /// on the calling thread finishes it, and the callback has already stored the bundle.
        /// </summary>
        protected AssetBundle CreateBundleImmediate(BackingStore backingStore, byte[] bytes)
        {
            AssetBundle bundle = null;

            var rt = CreateBundle(backingStore, bytes, delegate(AssetBundle x) {
                bundle = x;
            }, true);

            while (rt.MoveNext()) ;

            return bundle;
        }

        protected IEnumerator CreateBundle(BackingStore backingStore, byte[] bytes, Action<AssetBundle> callback, bool immediate = false)
        {
            if (bytes != null)
            {
                useFile = false;

                AssetBundle bundle = null;
                if (immediate)
                {
                    bundle = AssetBundle.CreateFromMemoryImmediate(bytes);
                }
                else
                {
                    var req = AssetBundle.CreateFromMemory(bytes);

                    // The processing slot is handed back while Unity builds the bundle
                    // asynchronously, so other queued loads can start meanwhile; it is taken again
                    // once the request is done.
                    AssetLoader.Instance.numProcessing -= 1;
                    // Pending requests are kept in a static list so a later loader's Awake can
                    // wait for them and unload their bundles.
                    AssetLoader.createRequests.Add(req);

                    while (!req.isDone) { yield return 0; }

                    AssetLoader.createRequests.Remove(req);
                    AssetLoader.Instance.numProcessing += 1;
                    
                    bundle = req.assetBundle;
                }

                if (bundle == null)
                {
                    // if createFromMemory fails, file is corrupt
                    RemoveBackingStore(true);
                }
                callback(bundle);
            }
            else
            {
                useFile = true;
                // Counts against FILE_MAX through CanUseFile until Unload decrements it.
                AssetLoader.Instance.fileCount += 1;
                var bundle = AssetBundle.CreateFromFile(backingStore.path);
                if (bundle == null)
                {
                    // if createFromFile fails, file is corrupt
                    RemoveBackingStore(true);
                }
                callback(bundle);
            }
            yield break;
        }
    }
}
