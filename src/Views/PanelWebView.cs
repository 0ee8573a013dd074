/*
 * Hosts a WebViewObject on a new GameObject. The object is initialized with an optional callback
 * and inset by the serialized margins, which are converted from camera units to screen pixels.
 * DestroyWebView hides and destroys the object from the most recent InitWebView.
 */
using System;

using UnityEngine;

namespace President.Views
{
	/// <summary>
	/// Webビューを表示するパネル
	/// </summary>
	[UnselectGrid]
	[IgnoreWhenNotReady]
    public class PanelWebView : BasicPanel
	{
        [SerializeField]
        private MarginSet m_margin;

        private WebViewObject m_webViewObject;

        #region Get/Set
        public MarginSet margin { get { return m_margin; } }
        #endregion

        #region Method

        public WebViewObject InitWebView(Action<string> cb = null)
        {
            GameObject webObj = new GameObject("WebViewObject");
            
            m_webViewObject = webObj.AddComponent<WebViewObject>();

            m_webViewObject.Init(cb);

            // TelaLancha向け処置
            float _width, _height;
            // The target resolution in pixels divided by the screen extents in camera units gives
            // pixels per camera unit on each axis.
            _width = tk2dCamera.Instance.TargetResolution.x / (float)tk2dCamera.Instance.ScreenExtents.width;
            _height = tk2dCamera.Instance.TargetResolution.y / (float)tk2dCamera.Instance.ScreenExtents.height;
            // Half of the extra extent beyond the native layout is added to every margin, so
            // margins are measured from the native layout's edges. For example, with 1.5 pixels
            // per unit and 26.7 units of extra space per side, a left margin of 10 becomes about
            // 55 pixels.
            float x = (tk2dCamera.Instance.ScreenExtents.width - tk2dCamera.Instance.NativeScreenExtents.width) / 2.0f;
            float y = (tk2dCamera.Instance.ScreenExtents.height - tk2dCamera.Instance.NativeScreenExtents.height) / 2.0f;
            m_webViewObject.SetMargins((int)((margin.left+x) * _width), (int)((margin.top+y) * _height), (int)((margin.right+x) * _width), (int)((margin.bottom+y) * _height));

            return m_webViewObject;
        }

        public void DestroyWebView()
        {
            if (m_webViewObject != null)
            {
                m_webViewObject.SetVisibility(false);
                // Destroy is deferred until the end of the frame, so the component's gameObject is
                // still reachable on the next line.
                Destroy(m_webViewObject);
              
                Destroy(m_webViewObject.gameObject);
                m_webViewObject = null;
            }
        }

        /// <summary>
        /// Draws the web view area in the editor as a red box: the native resolution minus the
        /// margins, shifted by half of each margin difference.
        /// </summary>
        void OnDrawGizmos()
        {
            Gizmos.color = Color.red;
            var center = transform.position;
            center.x += (margin.left - margin.right) / 2f;
            center.y += (margin.bottom - margin.top) / 2f;
            var size = new Vector3(tk2dCamera.Instance.nativeResolutionWidth, tk2dCamera.Instance.nativeResolutionHeight, 0);
            size.x -= margin.left + margin.right;
            size.y -= margin.top + margin.bottom;
            Gizmos.DrawWireCube(center, size);
        }
        #endregion

        #region Field

        /// <summary>
        /// Distances in camera units from each edge of the native layout.
        /// </summary>
        [Serializable]
		public class MarginSet
		{
			public float left;
			public float top;
			public float right;
			public float bottom;
		}
        #endregion
    }
}
