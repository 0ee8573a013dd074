/*
 * Downloads asset files over HTTP into a local cache. Requests for the same location hash are
 * merged, and downloads start in priority order. RequestDownload puts an AssetDownloadingContext
 * into a per-priority queue and into m_downloadings. Update dequeues the lowest priority number
 * first, up to m_limitPriority, and keeps at most MAX_PROCESSING ProcessDownload coroutines
 * running. Each download retries its GET, then writes the body and a version file through
 * temporary files on a thread-pool thread. At the end it drops the context from m_downloadings,
 * clears the cached flag and calls Finish, which runs every attached callback.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Text;
using System.IO;

using HSubject = BestHTTP.HTTPResponse;

using President.Networking;
using President.Models;

namespace President
{
    public class AssetDownloader : SingletonBehaviour<AssetDownloader>, IAssetCachePathProvider
    {
        static Logger logger = new Logger("assets");

        const int MAX_PROCESSING = 15;
        /// <summary>
        /// Update scans priorities 0 through this value inclusive; contexts queued under higher
        /// numbers wait until the limit is raised.
        /// </summary>
        public LoadingPriority m_limitPriority = LoadingPriority.END;

        /// <summary>
        /// Memoizes _GetCachePath per location, because the string is rebuilt otherwise.
        /// </summary>
        string IAssetCachePathProvider.GetCachePath(AssetLocation location)
        {
            string result = null;
            if (!m_cachePath.TryGetValue(location, out result))
            {
                var path = _GetCachePath(location);
                m_cachePath[location] = path;
                result = path;
            }
            return result;
        }

        /// <summary>
        /// Set in Awake; every cache path is built under this directory.
        /// </summary>
        string temporaryCachePath;
        static string ASSET_CACHE_ROOT
        {
            get
            {
                return Path.Combine(Application.dataPath, "assets");
            }
        }

        Dictionary<int, BetterQueue<AssetDownloadingContext>> m_queue = new Dictionary<int, BetterQueue<AssetDownloadingContext>>();
        /// <summary>
        /// Keyed by location hash; holds contexts that are queued or running until
        /// ProcessDownload's finally removes them.
        /// </summary>
        Dictionary<string, AssetDownloadingContext> m_downloadings = new Dictionary<string, AssetDownloadingContext>();
        Dictionary<string, int> m_processings = new Dictionary<string, int>();
        /// <summary>
        /// Memo of IsCached results, cleared per location by DeleteCache and after every download
        /// attempt.
        /// </summary>
        Dictionary<AssetLocation, bool> m_cached = new Dictionary<AssetLocation, bool>();
        Dictionary<AssetLocation, string> m_cachePath = new Dictionary<AssetLocation, string>();
        StringBuilder m_builder = new StringBuilder(512);

        /// <summary>
        /// Raised in ProcessDownload's first step, which StartCoroutine runs at once, so Update's
        /// while loop sees the new count and stops at the cap.
        /// </summary>
        public int numProcessing { get; private set; }

        void Awake()
        {
            temporaryCachePath = Application.temporaryCachePath;
        }

        /// <summary>
        /// loading starts at 1 as a guard, so a callback that fires at once for a cached location
        /// cannot reach zero before every location has been requested. Example with two locations,
        /// the first cached: 1→2, the first callback brings it to 1, the second location brings it
        /// to 2, the guard release brings it to 1, and the second download's finish brings it to 0
        /// and fires the callback. An empty sequence calls back true at once.
        /// </summary>
        public List<AssetDownloadingContext> RequestDownload(IEnumerable<AssetLocation> locations, System.Action<bool> callback)
        {
            var concurrents = new List<AssetDownloadingContext>();
            bool succeeded = true;

            int loading = 0;
            ++loading;

            foreach (var location in locations)
            {
                ++loading;
                System.Action<bool> cb = (s) =>
                {
                    succeeded &= s;
                    --loading;
                    if (loading <= 0)
                    {
                        callback(succeeded);
                    }
                };
                var concurrent = RequestDownload(location, cb);
                concurrents.Add(concurrent);
            }

            --loading;
            if (loading <= 0)
            {
                callback(succeeded);
            }
            return concurrents;
        }

        /// <summary>
        /// 処理中DLがあれば返し無ければ新規DL
        /// </summary>
        public AssetDownloadingContext RequestDownload(AssetLocation location, System.Action<bool> callback)
        {
            // An existing context is reused as is if its priority number is already no larger than
            // the one requested (lower numbers are dequeued first) or if it has already started.
            if (m_downloadings.ContainsKey(location.hash))
            {
                if (m_downloadings[location.hash].priority <= (int)location.priority
                    || m_downloadings[location.hash].started)
                {
                    var d = m_downloadings[location.hash];
                    d.OnFinish += callback;
                    return d;
                }
            }

            // The cache is checked only after the merge step, so a running download still gets the
            // callback instead of a possibly early cache hit.
            if (IsCached(location))
            {
                callback(true);
                return AssetDownloadingContext.nullContext;
            }


            AssetDownloadingContext context;
            // A queued but unstarted context asked for with a lower priority number is moved from
            // its old queue into the new one.
            if (m_downloadings.ContainsKey(location.hash))
            {
                context = m_downloadings[location.hash];
                m_queue[context.priority].Remove(context);
                context.ChangePriority((int)location.priority);
            }
            else
            {
                context = new AssetDownloadingContext(location, (int)location.priority);
            }
            context.OnFinish += callback;
            if (!m_queue.ContainsKey((int)location.priority))
            {
                m_queue.Add((int)location.priority, new BetterQueue<AssetDownloadingContext>());
            }
            m_queue[(int)location.priority].Enqueue(context);
            m_downloadings[location.hash] = context;
            return context;
        }

        /// <summary>
        /// DeleteCache removes only this memo entry, so the next call looks at the disk again.
        /// </summary>
        public bool IsCached(AssetLocation location)
        {
            bool cached = false;
            bool cache = m_cached.TryGetValue(location, out cached);
            if (cache)
            {
                return cached;
            }
            else
            {
                var result = _IsCached(location);
                m_cached[location] = result;
                cached = result;
                return cached;
            }
        }

        bool _IsCached(AssetLocation location)
        {
            string path = location.cachePath;
            // A zero-length file counts as not cached.
            return File.Exists(path) && new FileInfo(path).Length > 0;
        }

        public void DeleteCache(AssetLocation location)
        {
            if (location != null)
            {
                m_cached.Remove(location);
            }
        }

        public string GetURL(AssetLocation location)
        {
            return "http://" + Credentials.Instance.assetHost
                + "/assets/4.5/a/" + location.partialPath;
        }

        /// <summary>
        /// For a file URL it skips the scheme and its three slashes. For other URLs it drops the
        /// scheme and host, keeping everything after the first slash that follows the host. The
        /// rest is appended to temporaryCachePath.
        /// </summary>
        string _GetCachePath(AssetLocation location)
        {
            string url = location.url;
            bool file = url.StartsWith("file://");
            m_builder.Length = 0;
            m_builder.Append(temporaryCachePath);
            m_builder.Append("/");
            int previous;
            if (file)
            {
                previous = url.IndexOf("://") + 4;
                m_builder.Append(url, previous, url.Length - previous);
            }
            else
            {
                previous = url.IndexOf('/', url.IndexOf("://") + 3) + 1;
                m_builder.Append(url, previous, url.Length - previous);
            }
            return m_builder.ToString();
        }

        string GetURLParameter(AssetLocation location)
        {
            return "?v=" + location.GetLatestVersion();
        }

        public void SetLimitPriority(LoadingPriority priority)
        {
            m_limitPriority = priority;
        }

        /// <summary>
        /// Each pass takes one context from the lowest-numbered non-empty queue; it returns once
        /// every allowed queue is empty.
        /// </summary>
        void Update()
        {
            while (numProcessing < MAX_PROCESSING)
            {
                AssetDownloadingContext context = null;
                for (var i = 0; i <= (int)m_limitPriority; ++i)
                {
                    if (m_queue.ContainsKey(i))
                    {
                        var current = m_queue[i];
                        if (current.Count > 0)
                        {
                            context = current.Dequeue();
                            break;
                        }
                    }
                }
                if (context == null)
                {
                    return;
                }

                StartCoroutine(ProcessDownload(context));
            }
        }

        IEnumerator ProcessDownload(AssetDownloadingContext context)
        {
            context.Start();
            ++numProcessing;

            bool result = false;
            try
            {
                var path = context.location.cachePath;

                bool successLoad = false;
                bool saved = false;
                byte[] loadedData = null;
                int latest = 0;
                var retryController = new RetryController();

                var url = GetURL(context.location);

                // The outer loop asks RetryController whether to go again after a failed response;
                // the inner loop below re-sends the same request.
                for (;; retryController.OnTry())
                {
                    bool requestFinished = false;
                    HSubject res = null;
                    var req = new BestHTTP.HTTPRequest(new System.Uri(url), BestHTTP.HTTPMethods.Get, (request, response) =>
                    {
                        requestFinished = true;
                        res = response;
                    });

                    // Reset so that the NETWORK check below reflects only pings made during this
                    // attempt.
                    PlayerPrefsModel.current.lastPingResult = Pinging.Result.NONE;

                    int trialCount = 5;
                    // Sends up to trialCount + 1 (6) times, pausing a second after each failure.
                    // It stops early on success or once a ping reports a network failure.
                    for (int i = 0; i < trialCount+1; i++)
                    {
                        requestFinished = false;
                        req.Send();
                        // Polls the flag set by the request callback, yielding one frame at a
                        // time.
                        while (!requestFinished)
                        {
                            yield return null;
                        }
                        if (res != null && res.IsSuccessful) break;
                        if (PlayerPrefsModel.current.lastPingResult == Pinging.Result.NETWORK) break; //再送しても意味が無い時はbreak
                        if (i!=trialCount) Debug.LogWarning(i+1+"回目の送信失敗、"+(trialCount-i)+"回再送信");
                        yield return new WaitForSeconds(1);
                    }

                    // A socket exception marks the network as down and leaves the retry loop, so
                    // result stays false.
                    if(req.Exception is System.Net.Sockets.SocketException){
                        //networking exception. maybe network is down.
                        PlayerPrefsModel.current.lastPingResult = Pinging.Result.NETWORK;
                        print (req.Exception);
                        print (req.Exception.StackTrace);
                        if(req.Exception.InnerException!=null){
                            print ("InnerException = "+req.Exception.InnerException.Message);
                        }
                        if(req.Exception.Data!=null){
                            foreach(var key in req.Exception.Data.Keys){
                                print(key+":"+req.Exception.Data[key]);
                            }
                        }
                        break;
                    }
                    // An errored request is treated as having no response, and the next check
                    // leaves the loop.
                    if (req.State == BestHTTP.HTTPRequestStates.Error)
                    {
                        print (req.Exception);
                        print (req.Exception.StackTrace);
                        if(req.Exception.InnerException!=null){
                            print ("InnerException = "+req.Exception.InnerException.Message);
                        }
                        if(req.Exception.Data!=null){
                            foreach(var key in req.Exception.Data.Keys){
                                print(key+":"+req.Exception.Data[key]);
                            }
                        }
                        print("req.Exception != null or req.State == BestHTTP.HTTPRequestStates.Error.");
                        res = null;
                    }
                    if(res==null){
                        Debug.LogWarning(context.location.partialPath+"  ");
                        break;
                    }
                    bool ResultLoad = (res != null) && res.IsSuccessful;
                    // A response that is not successful logs up to 64 characters of its body
                    // before the retry decision.
                    if(!ResultLoad){
                        Debug.LogWarning("ResultLoad Error:"
                            +context.location.partialPath+" \""+res.DataAsText.Substring(
                            0,Mathf.Min(res.DataAsText.Length,64))+"\"");
                        try { var content = res.DataAsText; Debug.Log(content); } catch (System.Exception e) { Debug.LogError(e.Message); }
                    }
                    if (ResultLoad)
                    {
                        successLoad = true;
                        loadedData = res.Data;
                        // The version comes from a response header; if it is missing or not
                        // numeric, TryParse leaves latest at 0.
                        int.TryParse(res.GetFirstHeaderValue("X-Amz-Meta-Version"), out latest);
                        break;
                    }
                    if (!retryController.ShouldRetry())
                    {
                        break;
                    }
                }

                if (successLoad)
                {
                    bool writeFinished = false;
                    System.Exception writeError = null;
                    // Disk writes run on a thread-pool thread while the coroutine polls
                    // writeFinished. Each file goes to a "_tmp" path first and is then moved into
                    // place, so the final path never holds a partly written file.
                    System.Threading.ThreadPool.QueueUserWorkItem(param =>
                    {
                        try
                        {
                            var tempPath = path + "_tmp";
                            // The cache path mirrors the URL's folders, which may not exist yet.
                            Directory.CreateDirectory(Path.GetDirectoryName(path));
                            File.WriteAllBytes(tempPath, loadedData);
                            // Drops the reference to the downloaded buffer once it is on disk.
                            loadedData = null;
                            if (File.Exists(path))
                            {
                                File.Delete(path);
                            }
                            File.Move(tempPath, path);
                            // Set as soon as the asset file is in place, so a later failure
                            // writing the version file still leaves result true.
                            saved = true;
                            var versionPath = path + AssetVersionManager.VERSION_FILE_EXTENTION;
                            tempPath = versionPath + "_tmp";
                            using (BinaryWriter w = new BinaryWriter(File.OpenWrite(tempPath)))
                            {
                                w.Write(latest);
                            }
                            if (File.Exists(versionPath))
                            {
                                File.Delete(versionPath);
                            }
                            File.Move(tempPath, versionPath);
                        }
                        catch (System.Exception e)
                        {
                            writeError = e;
                        }
                        finally
                        {
                            writeFinished = true;
                            result = successLoad && saved;
                        }
                    });
                    while (!writeFinished)
                    {
                        yield return null;
                    }
                }
            }
            finally
            {
                // Once removed, a later request for this hash creates a fresh context instead of
                // attaching to a finished one.
                m_downloadings.Remove(context.hash);
                // IsCached answered false before this download; it looks at the file again.
                m_cached.Remove(context.location);
                --numProcessing;
                // Finish runs and then drops the callbacks, so handlers added afterwards are never
                // invoked by this context.
                context.Finish(result);
            }
        }
    }

    public partial class AssetDownloadingContext : IProgressable
    {
        /// <summary>
        /// Already finished and without a location; RequestDownload returns it for cache hits after
        /// calling back.
        /// </summary>
        public static readonly AssetDownloadingContext nullContext = new AssetDownloadingContext(true);

        AssetDownloadingContext() {}

        AssetDownloadingContext(bool finished)
        {
            this.finished = finished;
        }

        public AssetDownloadingContext(AssetLocation location, int priority = 0)
        {
            this.location = location;
            this.priority = priority;
        }

        public AssetLocation location { get; private set; }
        public bool finished { get; private set; }
        public int priority { get; private set; }
        public bool started { get; private set; }
        public float progress { get; set; }

        /// <summary>
        /// Adding and removing handlers are synchronized on the instance.
        /// </summary>
        public event System.Action<bool> OnFinish
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                m_onFinish += value;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                m_onFinish -= value;
            }
        }

        public string hash
        {
            get { return location.hash; }
        }

        /// <summary>
        /// Starts as an empty delegate so that Finish has something to invoke even when no callback
        /// was attached.
        /// </summary>
        System.Action<bool> m_onFinish = x => {};

        float IProgressable.value
        {
            get { return progress; }
        }

        public void Start()
        {
            started = true;
        }

        public void ChangePriority(int priority)
        {
            this.priority = priority;
        }

        public void Finish(bool succeeded)
        {
            m_onFinish.SafeInvoke(succeeded);
            m_onFinish = null;
            finished = true;
        }
    }
}
