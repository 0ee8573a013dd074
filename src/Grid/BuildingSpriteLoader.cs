/*
 * Loads building sprites on a per-frame time budget, then hands the result to a caller's callback.
 * Load queues one coroutine per request, either a plain two-asset load or a slabbed load through
 * SlabPacker. Update advances queued coroutines until the shared timer runs out. Each loader drops
 * its own asset references only after the callback's BuildingSpriteHolder has taken its
 * references. RequestRelease releases a holder after a fixed delay.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using President.SpritePacker;
using UnityEngine;

namespace President.Grid
{
    public class BuildingSpriteLoader : SingletonBehaviour<BuildingSpriteLoader>
    {
        /// <summary>
        /// Shared budget of frame time for stepping loaders; Update reports each frame's timer back
        /// to it through Feedback.
        /// </summary>
        private static SharedDispatchingTime s_dispatchingTime = new SharedDispatchingTime(0.016f);

        private Queue<IEnumerator> m_loadings = new Queue<IEnumerator>();

        public void RequestRelease(BuildingSpriteHolder holder)
        {
            StartCoroutine(_Release(holder));
        }
        
        /// <summary>
        /// Waits three seconds before releasing, so the holder's references stay alive briefly
        /// after the request.
        /// </summary>
        private IEnumerator _Release(BuildingSpriteHolder holder)
        {
            yield return new WaitForSeconds(3.0f);
            holder.Release();
        }
        
        public void Load(AssetLocation baseLoc, AssetLocation materialLoc, Action<BuildingSpriteHolder> callback, bool isForcedUnUsePacker = false)
        {
			// Base names starting with "CB_rd" or "CB_rv" always take the plain path, whatever
			// UsePacker and isForcedUnUsePacker say.
			if(baseLoc.baseName.StartsWith("CB_rd") || baseLoc.baseName.StartsWith("CB_rv"))
			{
				m_loadings.Enqueue(_Load(baseLoc, materialLoc, callback));
			}
			else
			{
				if (!SpriteController.UsePacker || isForcedUnUsePacker)
					m_loadings.Enqueue(_Load(baseLoc, materialLoc, callback));
				else
					m_loadings.Enqueue(_LoadSlabbed(baseLoc, materialLoc, callback));
			}
		}
		
		void Update()
        {
            // Each pass dequeues one coroutine and advances it one step. A step yielding
            // ForceYield is parked until the next frame. Any other yield is re-queued and may step
            // again this frame while the timer is valid. A finished coroutine is dropped.
            var timer = new DispatchingTimer(s_dispatchingTime.GetDuration());

            var forceYieldQueue = new Queue<IEnumerator>();
            while ((m_loadings.Count > 0) && timer.IsValid)
            {
                var func = m_loadings.Dequeue();
                if (func.MoveNext())
                {
                    if (func.Current is ForceYield)
                    {
                        forceYieldQueue.Enqueue(func);
                    }
                    else
                    {
                        m_loadings.Enqueue(func);
                    }
                }
            }
            // Parked coroutines go back to the queue only after the loop, so each one is polled at
            // most once per frame.
            while (forceYieldQueue.Count > 0)
            {
                m_loadings.Enqueue(forceYieldQueue.Dequeue());
            }
            s_dispatchingTime.Feedback(timer);
        }

		private IEnumerator _Load(AssetLocation baseLoc, AssetLocation materialLoc, Action<BuildingSpriteHolder> callback)
		{
            // The first step only yields; it is not a ForceYield, so the coroutine is re-queued
            // and loading starts on a later step.
            yield return 0;
			AssetHolder baseHolder = null;
			AssetHolder materialHolder = null;
			SingletonBehaviour<AssetLoader>.Instance.LoadAsset(baseLoc, x => baseHolder = x, "raw sprite loader");
			SingletonBehaviour<AssetLoader>.Instance.LoadAsset(materialLoc, x => materialHolder = x, "raw sprite loader");
            // Both LoadAsset callbacks must have fired before continuing; ForceYield keeps this to
            // one check per frame.
            while ((baseHolder == null) || (materialHolder == null))
            {
                yield return new ForceYield();
            }
			// The new holder acquires its own references first, so releasing the loader's "raw
			// sprite loader" references next cannot drop the assets.
			callback(new BuildingSpriteHolder(baseHolder, materialHolder));
			baseHolder.Release("raw sprite loader");
			materialHolder.Release("raw sprite loader");
		}
		
		private IEnumerator _LoadSlabbed(AssetLocation baseLoc, AssetLocation materialLoc, Action<BuildingSpriteHolder> callback)
		{
            yield return 0;
			AssetHolder baseHolder = null;
			AssetHolder materialHolder = null;
			
			// already exits.
			if (SingletonBehaviour<President.SpritePacker.SlabPacker>.Instance.Contains(baseLoc))
			{
				SingletonBehaviour<AssetLoader>.Instance.LoadAsset(baseLoc, x => baseHolder = x, "slabbed sprite loader(1)");
                while (baseHolder == null)
                {
                    yield return new ForceYield();
                }

				SingletonBehaviour<SlabPacker>.Instance.Add(baseLoc, null, null, (holder) =>
				{
					callback(new SlabbedBuildingSpriteHolder(baseHolder, holder));
				});
				
				baseHolder.Release("slabbed sprite loader(1)");
			}
			else
			{
				SingletonBehaviour<AssetLoader>.Instance.LoadAsset(baseLoc, x => baseHolder = x, "slabbed sprite loader");
				SingletonBehaviour<AssetLoader>.Instance.LoadAsset(materialLoc, x => materialHolder = x, "slabbed psirte loader");
                while ((baseHolder == null) || (materialHolder == null))
                {
                    yield return new ForceYield();
                }

				SlabbedSpriteHolder holder = null;
				
				bool waiting = true;
				SingletonBehaviour<SlabPacker>.Instance.Add(baseLoc, baseHolder, materialHolder, x => {
					waiting = false;
					holder = x;
					// Acquired inside the packer callback so the slab holder stays alive until the
					// wrapper below takes its own reference; it is released right after.
					holder.Acquire();
				});
				while (waiting)
				{
					yield return new ForceYield();
				}
                
				callback(new SlabbedBuildingSpriteHolder(baseHolder, holder));
				holder.Release();
				
				baseHolder.Release("slabbed sprite loader");
				materialHolder.Release("slabbed psirte loader");
			}
		}
	}
}
