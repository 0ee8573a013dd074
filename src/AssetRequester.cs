/*
 * Keeps at most one loaded asset for a location and passes it to listeners through OnUpdateHolder.
 * Assigning asset releases any current holder, notifies listeners with null and starts a new load.
 * The m_context counter tags each load, so a callback from a superseded load releases its holder
 * instead of publishing it. Dispose releases the holder and bumps the counter, so a load still in
 * flight is released when it arrives.
 */
using System;
using UnityEngine;

namespace President
{
    public class AssetRequester : IRequester
    {
        private int m_context = 0;
        private AssetHolder m_holder;
        private AssetLocation m_location;
        private int m_timeout;

        public AssetRequester(int timeout = 0)
        {
            m_timeout = timeout;
        }

        public AssetRequester(AssetLocation loc, int timeout = 0) : this(timeout)
        {
            asset = loc;
        }

        // logger
        private static Logger logger = new Logger("assets");

        /// <summary>
        /// Starts with an empty handler so it can be raised without a null check.
        /// </summary>
        public event Action<AssetHolder> OnUpdateHolder = x => { };

        public AssetHolder holder { get { return m_holder; } }

        public AssetLocation asset
        {
            get { return m_location; }
            set
            {
                // Reassigning an equal location (same URL) keeps the current load and holder.
                if (this.m_location != null && this.m_location.Equals(value))
                {
                    return;
                }
                // dispose if old location was assigned
                if (this.m_holder != null)
                {
                    // Dispose also clears m_location and bumps m_context before the new location
                    // is stored below.
                    this.Dispose();
                    this.OnUpdateHolder(null);
                }
                this.m_location = value;
                RequestLoad();
            }
        }

        private void RequestLoad()
        {
            m_context++;
            // Example: two assignments in a row give contexts 1 and 2; if the first load finishes
            // after the second started, 1 != 2 and its holder is released.
            int currentContext = m_context;
            AssetLoader.Instance.LoadAsset(m_location, holder =>
            {
                if (currentContext == m_context)
                {
                    m_holder = holder;
                    OnUpdateHolder(m_holder);
                }
                else
                {
                    holder.RequestRelease("requester");
                }
            }, "requester", m_timeout);
        }

        public void Dispose()
        {
            if (this.m_holder != null)
            {
                this.m_holder.RequestRelease("requester");
            }
            this.m_location = null;
            this.m_holder = null;
            this.m_context++;
        }

        public class Generator : IRequesterGenerator
        {
            AssetLocation m_loc;
            public Generator(AssetLocation loc)
            {
                m_loc = loc;
            }

            public IRequester Generate()
            {
                return new AssetRequester(m_loc, 0);
            }
        }
    }
}
