/*
 * Loads an audio clip through WWW, from the download cache when the location is cached and from
 * streaming assets otherwise. The request and the clip are kept until Unload disposes of them.
 */
using UnityEngine;
using System;
using System.Collections;

namespace President {
    public class BGMAssetHolder : AssetHolder
    {
        WWW www = null;
        AudioClip m_clip = null;

        public BGMAssetHolder()
        {
        }

        /// <summary>
        /// The clip is kept in m_clip rather than in asset, so validity is judged by the clip.
        /// </summary>
        public override bool HasValidAsset()
        {
            return m_clip != null;
        }

        public AudioClip GetAudioClip()
        {
            return m_clip;
        }

        public override void Unload()
        {
            if (www != null) {
                www.Dispose();
            }

            if (m_clip != null) {
                UnityEngine.Object.Destroy(m_clip);
            }
        }

        public override IEnumerator Load(AssetLocation location, AssetLoadingContext context)
        {
            string streamFilePath = Application.streamingAssetsPath + "/" + location.partialPath;

            if (location.isCached)
            {
                string cachePath = location.cachePath;
                if (!cachePath.Contains("file://")) {
                    cachePath = "file://" + cachePath;
                }
                www = new WWW(cachePath);
            }
            else
            {
                www = new WWW(streamFilePath);
            }

            while (!www.isDone) {
                yield return null;
            }

            // On a request error the coroutine ends with no clip, which leaves HasValidAsset
            // false.
            if (!string.IsNullOrEmpty(www.error)) {
                yield break;
            }

            m_clip = www.GetAudioClip(false, true);
            if (m_clip == null) {
                yield break;
            }
            // The coroutine ends only when Unity reports the clip ready to play.
            while (!m_clip.isReadyToPlay)
            {
                yield return null;
            }
        }
    }
}
