/*
 * Ties asset lifetimes to GameObjects. AssetHolderAutoRelease acquires its AssetHolder under the
 * "autorelease" key in Set and releases it under the same key when the object is destroyed, also
 * switching off an optional area effect. AssetHolderBehaviour keeps the requesters generated in
 * Set and disposes them when they are replaced or the object is destroyed.
 */
using UnityEngine;

using System.Collections;
using System.Collections.Generic;
using System.Linq;

using President;
using President.Models;
using President.Grid;

namespace President
{
    /// <summary>
    /// 建物破壊時に自動でAssetRelease
    /// </summary>
    public class AssetHolderAutoRelease : MonoBehaviour
    {
        AssetHolder m_holder;
        AreaEffectController m_effect;

        /// <summary>
        /// Set is expected before destruction, since OnDestroy calls Release on m_holder
        /// unconditionally.
        /// </summary>
        public void Set(AssetHolder holder, AreaEffectController effect = null)
        {
            m_holder = holder;
            m_effect = effect;
            holder.Acquire("autorelease");
        }

        void OnDestroy()
        {
            m_holder.Release("autorelease");
            // The effect is optional; only a supplied controller has its effect disabled.
            if (null != m_effect)
            {
                m_effect.enableEffect = false;
            }
        }
    }

    /// <summary>
    /// AssetHolderの持ち出し用
    /// </summary>
    public class AssetHolderBehaviour : MonoBehaviour
    {
        List<IRequester> m_requesters = new List<IRequester>();

        /// <summary>
        /// Setしたらbundleを持っていけます...持つまでは別。
        /// </summary>
        public void Set<T>(IEnumerable<T> locations)
            where T : IRequesterGenerator
        {
            // ToList generates all the new requesters now, before the old ones are disposed.
            var reqs = locations.Select(x => x.Generate()).ToList();

            foreach (var r in m_requesters)
            {
                r.Dispose();
            }

            m_requesters = reqs;
        }

        void OnDestroy()
        {
            foreach (var r in m_requesters)
            {
                r.Dispose();
            }
            m_requesters.Clear();
        }
    }
}
