/*
 * Holds one AssetBundle whose main asset becomes the holder's asset. Load decompresses on a
 * thread-pool worker and then builds the bundle over several coroutine steps, while LoadImmediate
 * does the same work synchronously. With autoRelease, the bundle is unloaded right after its main
 * asset is taken, keeping only the loaded objects. Without it, the bundle and its objects are
 * unloaded in Unload. Both paths then send cleanup and auto-release requests to AssetLoader.
 */
namespace President
{
    using UnityEngine;
    using System.Collections;
    using System.Collections.Generic;
    using Ionic.Zip;
    using System;

    public class SingleAssetBundleHolder : AssetHolder
    {
        protected AssetBundle m_bundle;
        bool m_autoRelease;
        bool m_dontCleanup;

        public SingleAssetBundleHolder(Type assetType, bool autoRelease)
        {
            m_autoRelease = autoRelease;
        }

        /// <summary>
        /// Wraps a bundle that is already loaded and takes its main asset at once.
        /// </summary>
        public SingleAssetBundleHolder(AssetBundle bundle)
        {
            m_bundle = bundle;
            m_autoRelease = false;
            SetAsset();
        }

        static Logger logger = new Logger("assets");

        public override IEnumerator Load(AssetLocation location, AssetLoadingContext context)
        {
            bool completed = false;

            m_dontCleanup = location.dontCleanup;

            var cachePath = location.cachePath;

            byte[] bytes = null;
            // Read before the worker starts; when false, the bundle is built from bytes in memory
            // even if a ".cache" file exists.
            bool useFile = AssetLoader.CanUseFile(location.useFile);

            // completed is set in finally, so the coroutine stops waiting even when decompression
            // throws.
            ThreadPoolWrapper.QueueUserWorkItem((param) => {
                try {
                    backingStore = DecompressToFile(cachePath, location.encryption);

                    if (!backingStore.hasBackingStore || !useFile) {
                        bytes = Decompress(backingStore, cachePath, location.encryption);
                    }
                }
                catch(System.Exception e) {
                    ExceptionDebugger.DetectUnsupportedException(e);
                    bytes = null;
                }
                finally {
                    completed = true;
                }
            });

            while (!completed) {
                // ForceYield keeps Update from stepping this coroutine again until the next frame
                // while the worker runs.
                yield return new ForceYield();
            }
            yield return 0;

            var creating = CreateBundle(backingStore, bytes, delegate(AssetBundle x) {

                // Also stored in the context so AssetLoader.OnDestroy can unload a bundle whose
                // load is still in flight; it is cleared once loading ends.
                context.temporaryBundle = m_bundle = x;

            });

            while (creating.MoveNext()) {
                yield return new ForceYield();
            }

            yield return 0;

            SetAsset();

            if (location.directory == "BuildingMaterial") {
                yield return new ForceYield();
            }
            else {
                yield return 0;
            }

            if (m_autoRelease)
            {
                // Unload(false) frees the bundle but keeps the main asset already taken from it.
                m_bundle.Unload(false);
                AssetLoader.RequestAutoRelease();
            }

            context.temporaryBundle = null;

            if (!m_dontCleanup)
            {
                AssetLoader.RequestCleanup();
            }
        }

        public void LoadImmediate(AssetLocation location)
        {
            m_dontCleanup = location.dontCleanup;
            var cachePath = location.cachePath;

            byte[] bytes = null;
            bool useFile = AssetLoader.CanUseFile(location.useFile);

            try
            {
                backingStore = DecompressToFile(cachePath, location.encryption);

                if (!backingStore.hasBackingStore || !useFile)
                {
                    bytes = Decompress(backingStore, cachePath, location.encryption);
                }
            }
            catch (System.Exception e)
            {
                ExceptionDebugger.DetectUnsupportedException(e);
                bytes = null;
            }

            m_bundle = CreateBundleImmediate(backingStore, bytes);

            SetAsset();
            
            if (m_autoRelease)
            {
                m_bundle.Unload(false);
                AssetLoader.RequestAutoRelease();
            }

            if (!location.dontCleanup)
            {
                AssetLoader.RequestCleanup();
            }
        }

        void SetAsset()
        {
            if (m_bundle != null)
            {
                asset = m_bundle.mainAsset;
            }
        }

        public override void Unload()
        {
            base.Unload();

            if (m_bundle != null)
            {
                // An auto-release bundle was already unloaded during loading; any other bundle is
                // unloaded here together with its objects.
                if (!m_autoRelease)
                {
                    m_bundle.Unload(true);
                }
            }

            // Without force, this deletes only a temporary backing store that was marked
            // removable.
            RemoveBackingStore();

            if (m_autoRelease)
            {
                AssetLoader.RequestAutoRelease();
            }

            if (!m_dontCleanup)
            {
                AssetLoader.RequestCleanup();
            }
        }
    }
}
