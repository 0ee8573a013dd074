/*
 * A singleton that deduplicates, prioritizes and time-slices asset loads. LoadAsset either
 * attaches the caller to a request already in flight, hands back a holder from the loaded table,
 * loads at once from a valid cache, or queues an AssetLoadingContext by priority. Each Update
 * starts queued requests up to MAX_PROCESSING, runs deferred releases, and then steps the
 * ProcessLoad coroutines within a per-frame time budget. A request stays in m_loadings from
 * LoadAsset until ProcessLoad's finally block, and its holder enters m_loadeds, keyed by location
 * hash, only if it has a valid asset.
 */
#define ERROR_LOG_ENABLED //오류 로그 기록

namespace President
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using UnityEngine;
    using System.Linq;
    using System.IO;
    using President.Views;

    public class AssetLoader : SingletonBehaviour<AssetLoader>
    {
        static private Logger logger = new Logger("assets");

        /// <summary>
        /// Time budget shared across frames; Update builds its timer from it and feeds the measured
        /// result back.
        /// </summary>
        private static SharedDispatchingTime s_dispatchingTime = new SharedDispatchingTime(0.016f);
        /// <summary>
        /// Number of loads holding a slot; TryDequeue starts new work only while it is below
        /// MAX_PROCESSING, and IsLoading reports whether it is above zero.
        /// </summary>
        public int numProcessing { get; set; }

        public const string defaultLabel = "default";

        public int count
        {
            get { return m_loadeds.Count; }
        }

        private bool m_toBeDestroyed = false;
        public bool IsLoading { get { return numProcessing > 0; } }

        private bool m_requestCleanup = false;
        private float m_lastCleanup = 0;
        /// <summary>
        /// Counts RequestAutoRelease calls; ProcessCleanup runs Resources.UnloadUnusedAssets once
        /// the count exceeds maximumRequestAutoRelease.
        /// </summary>
        private int m_numRequestAutoRelease = 0;
        private const int maximumRequestAutoRelease = 60;
        private const float cleanupInterval = 1f;

        const int MAX_PROCESSING = 5;   // 에셋로더 최대 동시 작업수 (기존 값 5)

        public Dictionary<string, tk2dSpriteCollectionData> texHolder = new Dictionary<string, tk2dSpriteCollectionData>();
        public Dictionary<string, int> texCount = new Dictionary<string, int>();

        public AssetVersionManager versionManager { get { return AssetVersionManager.Instance; } }
        /// <summary>
        /// One FIFO queue per priority value, created on first use by AcquireQueue; TryDequeue
        /// scans values 0 to 5, so lower values start first.
        /// </summary>
        private Dictionary<int, BetterQueue<AssetLoadingContext>> m_queue = new Dictionary<int, BetterQueue<AssetLoadingContext>>();
        /// <summary>
        /// Requests in flight, keyed by location hash, so a second request for the same asset joins
        /// the first.
        /// </summary>
        private Dictionary<string, AssetLoadingContext> m_loadings = new Dictionary<string, AssetLoadingContext>();
        private Dictionary<string, AssetHolder> m_loadeds = new Dictionary<string, AssetHolder>();

        /// <summary>
        /// Deferred releases stored as (label, holder) pairs and drained at the start of each
        /// Update.
        /// </summary>
        private Queue<CTuple<string, AssetHolder>> m_unloadings = new Queue<CTuple<string, AssetHolder>>();
        private Dictionary<string, LoadingPriority> m_processings = new Dictionary<string, LoadingPriority>();
        /// <summary>
        /// Coroutines of started loads, stepped round-robin by Update.
        /// </summary>
        private Queue<IEnumerator> m_processingQueue = new Queue<IEnumerator>();

        public static List<AssetBundleCreateRequest> createRequests = new List<AssetBundleCreateRequest>();

        const int FILE_MAX = 3000;
        /// <summary>
        /// Number of bundles opened from files; CreateBundle increments it and AssetHolder.Unload
        /// decrements it.
        /// </summary>
        public int fileCount { get; set; }

        /// <summary>
        /// Returns true only when the location asks for file use, a loader exists and fewer than
        /// FILE_MAX bundles are open from files; otherwise bundles are built from bytes in memory.
        /// </summary>
        public static bool CanUseFile(bool useFile)
        {
            if (!useFile)
            {
                return false;
            }

            if (!AssetLoader.Instance) {
                return false;
            }

            return AssetLoader.Instance.fileCount < FILE_MAX;
        }

        void TryDeleteOldCache()
        {
            try
            {
                var bundleCacheFolder = Path.Combine(Application.temporaryCachePath, "__bundleCache/");

                if (Directory.Exists(bundleCacheFolder))
                {
                    Directory.Delete(bundleCacheFolder, true);
                }
            }
            catch (Exception ex) {
                logger.Error("{0}", ex);
            }
        }

        void Awake()
        {
            TryDeleteOldCache();

            // The list is static, so bundle creation requests left by a previous loader are still
            // here; they are copied, the list is cleared, and each one is unloaded once it
            // finishes.
            if (createRequests.Count > 0)
            {
                StartCoroutine(ReleasePreviousRequests(createRequests.ToList()));
                createRequests.Clear();
            }
        }

        IEnumerator ReleasePreviousRequests(List<AssetBundleCreateRequest> requests)
        {
            foreach (var r in requests)
            {
                while (!r.isDone)
                {
                    yield return 0;
                }

                var bundle = r.assetBundle;

                if (bundle)
                {
                    bundle.Unload(true);
                }
            }
        }

        public IEnumerable<AssetHolder> GetAll()
        {
            return m_loadeds.Values;
        }

        public AssetLoadingContext LoadAsset(AssetLocation location, System.Action<AssetHolder> callback, string label = defaultLabel, int timeout = 0)
        {
            return LoadAsset(location, false, callback, label, timeout);
        }

        public AssetLoadingContext LoadAsset(AssetLocation location, bool requestImmediate, System.Action<AssetHolder> callback, string label = defaultLabel, int timeout = 0)
        {
            if (m_toBeDestroyed)
            {
                return null;
            }

            // A request in flight is joined when its priority value is no larger than the new one
            // or it has already started. Example: a request queued at 3 and asked again at 1
            // before starting falls through and is moved to queue 1 below.
            if (m_loadings.ContainsKey(location.hash))
            {
                if (m_loadings[location.hash].location.priority <= location.priority ||
                    m_loadings[location.hash].isStarted)
                {
                    var context2 = m_loadings[location.hash];
                    context2.AddObserver(callback, timeout, label);
                    return context2;
                }
            }

            // An already loaded holder gets one more reference and the callback runs
            // synchronously; the null context returned has no location.
            if (m_loadeds.ContainsKey(location.hash))
            {
                var aholder = m_loadeds[location.hash];

                aholder.Acquire(label);
                callback(aholder);

                return AssetLoadingContext.nullContext;
            }

            AssetLoadingContext context;
            if (m_loadings.ContainsKey(location.hash))
            {
                // 우선 순위가 낮은 작업이 큐 앞에 있을 경우, 이 작업으로 대치합니다.
                context = m_loadings[location.hash];

                // The context is removed from the queue of its old priority before the priority
                // changes, and is re-enqueued under the new priority further down.
                AcquireQueue(context.location.priority).Remove(context);
                context.location.ChangePriority(location.priority);

                context.AddObserver(callback, timeout, label);
            }
            else
            {
                context = new AssetLoadingContext(location, label);
                context.AddObserver(callback, timeout, label);
            }

            AssetHolder newHolder = null;
            // Only ASSET_BUNDLE and INDEX locations with a valid cache load at once; anything else
            // falls through to the queue. A context finished here leaves m_loadings, where a pending
            // request for the same hash had put it.
            if (requestImmediate && TryLoadImmediate(context, out newHolder))
            {
                m_loadings.Remove(location.hash);
                context.Finish(newHolder);
                m_loadeds[location.hash] = newHolder;
                return context;
            }

            // Overwrites any entry holding the same moved context, so each hash keeps a single
            // entry.
            m_loadings[location.hash] = context;

            var queue = AcquireQueue(location.priority);
            queue.Enqueue(context);

            // May start this request at once if a slot is free, but its coroutine is stepped only
            // from Update.
            LoadFromQueue();

            return context;
        }

        BetterQueue<AssetLoadingContext> AcquireQueue(LoadingPriority priority)
        {
            BetterQueue<AssetLoadingContext> value = null;

            if (!m_queue.TryGetValue((int)priority, out value))
            {
                value = m_queue[(int)priority] = new BetterQueue<AssetLoadingContext>();
            }

            return value;
        }

        void Update()
        {
            LoadFromQueue();

            // Release may reach Unload, which removes the holder from m_loadeds; the first tuple
            // item is the label given to RequestUnload.
            while (m_unloadings.Count > 0)
            {
                var tuple = m_unloadings.Dequeue();

                var locationHash = tuple.first;
                var holder = tuple.second;

                holder.Release(locationHash);
            }

            var timer = new DispatchingTimer(s_dispatchingTime.GetDuration(), 1);
            var forceYieldTasks = new Queue<IEnumerator>();

            // Steps loads until the queue is empty or this frame's budget is spent; a coroutine
            // whose MoveNext returns false is dropped.
            while (m_processingQueue.Count > 0 && timer.IsValid)
            {
                var p = m_processingQueue.Dequeue();

                if (p.MoveNext())
                {
                    // A ForceYield keeps the coroutine out of the queue for the rest of this
                    // frame; any other yield puts it back at once, so it may be stepped again this
                    // frame if time remains.
                    if (p.Current is ForceYield)
                    {
                        forceYieldTasks.Enqueue(p);
                        continue;
                    }

                    m_processingQueue.Enqueue(p);
                }
            }

            // The held tasks are put back after the loop, so each one resumes next frame behind
            // the others.
            while (forceYieldTasks.Count > 0)
            {
                m_processingQueue.Enqueue(forceYieldTasks.Dequeue());
            }

            s_dispatchingTime.Feedback(timer);

            ProcessCleanup();
        }

        /// <summary>
        /// Repeats until no slot is free or every priority queue is empty.
        /// </summary>
        void LoadFromQueue()
        {
            while (TryDequeue());
        }

        bool TryDequeue()
        {
            if (numProcessing < MAX_PROCESSING)
            {
                // The six priority values 0 through 5 are tried in order, and one request is
                // started per call.
                for (var i = 0; i < 6; ++i)
                {
                    var pri = (LoadingPriority)i;

                    var queue = AcquireQueue(pri);
                    if (queue.Count > 0)
                    {
                        var context = queue.Dequeue();
                        context.isStarted = true;
                        // Counted here, since ProcessLoad runs only once Update steps it.
                        ++numProcessing;

                        m_processingQueue.Enqueue(ProcessLoad(context, pri));
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// 해당 프레임이 끝나면 잠시 릴리스시킵니다.
        /// 실제 릴리스 여부는 마음대로
        /// </summary>
        static public void RequestAutoRelease()
        {
            if (AssetLoader.Instance) {
                AssetLoader.Instance._RequestAutoRelease();
            }
        }

        /// <summary>
        /// 해당 프레임이 끝나면 잠시 릴리스시킵니다.
        /// 실제 릴리스 여부는 마음대로
        /// </summary>
        void _RequestAutoRelease()
        {
            ++m_numRequestAutoRelease;
        }

        /// <summary>
        /// 해당 프레임이 끝나면 잠시 릴리스시킵니다.
        /// 실제 릴리스 여부는 마음대로
        /// </summary>
        static public void RequestCleanup()
        {
            if (AssetLoader.Instance) {
                AssetLoader.Instance._RequestCleanup();
            }
        }

        /// <summary>
        /// 해당 프레임이 끝나면 잠시 릴리스시킵니다.
        /// 실제 릴리스 여부는 마음대로
        /// </summary>
        void _RequestCleanup()
        {
            m_requestCleanup = true;
        }

        void ProcessCleanup()
        {
            // The request is consumed only when more than cleanupInterval seconds have passed
            // since the last one and no panel is showing or holding the global lock; otherwise it
            // stays set and is checked again next frame.
            if (m_requestCleanup)
            {
                if (Time.time - m_lastCleanup > cleanupInterval)
                {
                    if (!SingletonBehaviour<President.Views.PanelManager>.Instance.IsShowing &&
                        !PanelBase.GlobalLock.isLocked)
                    {
                        m_requestCleanup = false;
                        m_lastCleanup = Time.time;
                    }
                }
            }

            // Example: the 61st auto-release request since the last reset triggers
            // Resources.UnloadUnusedAssets and sets the counter back to 0.
            if (m_numRequestAutoRelease > maximumRequestAutoRelease)
            {
                Resources.UnloadUnusedAssets();
                m_numRequestAutoRelease = 0;
            }
        }

        /// <summary>
        /// Counted in numProcessing from TryDequeue, which starts it, to its finally block. The
        /// finally block removes the request from m_loadings and notifies observers whether the
        /// download succeeded or failed.
        /// </summary>
        IEnumerator ProcessLoad(AssetLoadingContext context, LoadingPriority priority)
        {
            string cachePath = null;
            AssetHolder asset = null;
            Exception filecopyError = null;

            try
            {
                // Nothing runs before the first step, which happens in a later Update after
                // TryDequeue queued this coroutine.
                yield return 0;

                cachePath = context.location.cachePath;

                string newPath = "";
                string newPathL = "";
                bool streamLoaded = false;

                string path = context.location.GetPath(out newPath, out newPathL, out streamLoaded);

                // An empty path is only logged; the download still proceeds with it.
                if (string.IsNullOrEmpty(path))
                {
                    logger.Info("load zip or assetbundle cache by stream context.value.IsNullOrEmpty({0},{1})", path, cachePath);
                }

                yield return 0;

                var downloadingContext = new AssetDownloadingContext(path, context, newPath, newPathL, streamLoaded);

                // The callback gets an error message on failure and null on success. The download
                // is stepped here, so its ForceYields reach Update and the load ends only after it.
                var downloading =
                AssetManager.Instance.ProcessDownload(downloadingContext, (result) =>
                {
                    if (result != null)
                    {
                        filecopyError = new System.Exception(result);
                    }
                    else
                    {
                        asset = downloadingContext.assetHolder;
                    }
                });
                // Current is forwarded unchanged, so ForceYield values from the download reach
                // Update's scheduler.
                while (downloading.MoveNext())
                {
                    yield return downloading.Current;
                }
            }
            finally
            {
                if (filecopyError != null)
                {
                    logger.Error("{0}, ({1})", filecopyError, cachePath);
                }

                --numProcessing;

                m_loadings.Remove(context.location.hash);

                // A holder without a valid asset is kept out of m_loadeds, but it is still passed
                // to Finish and so reaches the observers.
                if (asset != null && asset.HasValidAsset())
                {
                    m_loadeds[context.location.hash] = asset;
                }

                context.Finish(asset);
            }
        }

        /// <summary>
        /// A location counts as cached when it is in the download cache or in streaming assets. If
        /// the version manager reports an update, the cached copy is deleted and the request goes
        /// through the queue instead.
        /// </summary>
        bool HasValidCache(AssetLoadingContext context)
        {
            bool hasCache = false;

            hasCache |= context.location.isCached;
            hasCache |= context.location.isExistStreamingAssets;

            if (hasCache) {
                var updateAvailable = versionManager.UpdateAvailable(context.location);

                if (updateAvailable) {
                    versionManager.DeleteCache(context.location);
                    hasCache = false;
                }
            }

            return hasCache;
        }

        bool TryLoadImmediate(AssetLoadingContext context, out AssetHolder holder)
        {
            holder = null;

            if (HasValidCache(context))
            {
                if (context.location.type == AssetLocation.Type.ASSET_BUNDLE)
                {
                    // Decompression and bundle creation both run synchronously on the calling
                    // thread here.
                    var bundleHolder = AssetHolder.Create(context.location, context.label) as SingleAssetBundleHolder;
                    if (bundleHolder != null)
                    {
                        bundleHolder.LoadImmediate(context.location);
                        holder = bundleHolder;
                        return true;
                    }
                }
                else if (context.location.type == AssetLocation.Type.INDEX)
                {
                    var indexHolder = AssetHolder.Create(context.location, context.label) as AssetIndexHolder;
                    if (indexHolder != null)
                    {
                        indexHolder.LoadImmediate(context.location);
                        holder = indexHolder;
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Runs the holder's Unload and drops its hash from m_loadeds; Release calls this when the
        /// count reaches zero.
        /// </summary>
        public void Unload(AssetHolder asset)
        {
            if (asset.IsEmpty())
                return;

            asset.Unload();
            m_loadeds.Remove(asset.hash);
        }

        /// <summary>
        /// Deferred form of Release: the holder is released under this label during the next
        /// Update.
        /// </summary>
        public void RequestUnload(AssetHolder asset, string label = AssetLoader.defaultLabel)
        {
            if (asset.IsEmpty())
                return;

            m_unloadings.Enqueue(CTuple.Create(label, asset));
        }

        void OnDestroy()
        {
            // Makes later LoadAsset calls return null.
            m_toBeDestroyed = true;

            // invoke unloadings in advance
            foreach (var holder in m_loadeds.Values.ToList())
            {
                Unload(holder);
            }

            // Bundles still being built by loads in flight are reachable only through their
            // contexts' temporaryBundle, so they are unloaded here. Errors are logged per context
            // and do not stop the loop.
            foreach (var context in m_loadings.Values)
            {
                try
                {
                    if (context.temporaryBundle != null)
                    {
                        context.temporaryBundle.Unload(true);
                    }
                }
                catch (System.Exception ex)
                {
                    ExceptionDebugger.DetectUnsupportedException(ex);
                    logger.Error("failed to unload: {0}", context);
                }
            }
        }
    }
}
