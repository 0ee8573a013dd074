/*
 * Loads an asset index from its cache file and stores it, wrapped in an AssetIndexContainer, as
 * this holder's asset. Load reads and parses the file on a thread pool worker. The coroutine
 * yields every frame until the worker sets its flag, then builds the container outside the worker.
 * Parsing first tries zlib-decompressed MessagePack and falls back to raw MessagePack.
 * LoadImmediate does the work synchronously and skips the decompression attempt. Unload destroys
 * the container.
 */
using System.Collections;
using UnityEngine;
using President.Assets;
using President.Models;

namespace President
{
    public class AssetIndexHolder : AssetHolder
    {
        public AssetIndexHolder() { }

        public override IEnumerator Load(AssetLocation location, AssetLoadingContext context)
        {
            var completed = false;
            byte[] bytes = null;
            AssetIndex index = null;
            var cachePath = location.cachePath;
            // The worker only fills the captured locals; the coroutine reads index once completed
            // is true.
            ThreadPoolWrapper.QueueUserWorkItem(_ =>
            {
                try
                {
                    bytes =  System.IO.File.ReadAllBytes(cachePath);
                    // When decompression or parsing of the decompressed data throws,
                    // TryLoadCompressed returns null and the same bytes are parsed as uncompressed
                    // MessagePack.
                    index = TryLoadCompressed(bytes);
                    if(index == null)
                    {
                        index = Serializer.msgPackSerializer.Deserialize<AssetIndex>(bytes);
                    }

                    bytes = null;
                }
                catch (System.Exception e)
                {
                    ExceptionDebugger.DetectUnsupportedException(e);
                }
                finally
                {
                    // Set in finally so the polling loop below ends even when the read or both
                    // parses throw; index then stays null.
                    completed = true;
                }
            });

            while (!completed)
            {
                yield return new ForceYield();
            }
            bytes = null;

            // Created after the worker has finished rather than inside it, since Unity object
            // creation is limited to the main thread. A failed load still yields a container,
            // whose assetIndex is null.
            var container = ScriptableObject.CreateInstance<AssetIndexContainer>();
            container.assetIndex = index;
            asset = container;
        }

        private AssetIndex TryLoadCompressed(byte[] bytes)
        {
            try
            {
                var decompressed = FastZlib.Uncompress(bytes);
                return Serializer.msgPackSerializer.Deserialize<AssetIndex>(decompressed);
            }
            catch (System.Exception e)
            {
                ExceptionDebugger.DetectUnsupportedException(e);
                return null;
            }
        }

        /// <summary>
        /// Runs on the calling thread and parses the file only as uncompressed MessagePack; an
        /// exception from ReadAllBytes propagates to the caller.
        /// </summary>
        public void LoadImmediate(AssetLocation location)
        {
            AssetIndex index = null;
            var cachePath = location.cachePath;
            var bytes = System.IO.File.ReadAllBytes(cachePath);
            try
            {
                index = Serializer.msgPackSerializer.Deserialize<AssetIndex>(bytes);
            }
            catch (System.Exception e)
            {
                ExceptionDebugger.DetectUnsupportedException(e);
            }

            var container = ScriptableObject.CreateInstance<AssetIndexContainer>();
            container.assetIndex = index;
            asset = container;
        }

        /// <summary>
        /// Destroys the container created by Load or LoadImmediate after the base class unload has
        /// run.
        /// </summary>
        public override void Unload()
        {
            base.Unload();
            if (asset != null)
            {
                Object.Destroy(asset);
            }
        }

    }
}
