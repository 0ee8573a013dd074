/*
 * Exchange panel holding a serialized list scroller, a tab prefab, a tab size and offset, and a
 * public Coin or Cash type. Initialize does nothing, and Close only hides the panel.
 */
using UnityEngine;
using System;

namespace President.Views
{
    [HideOthers]
    [IgnoreWhenNotReady]
    [UnselectGrid]
    public class PanelExchange : Panel
    {
        public enum ExchangePanelType : int
        {
            /// <summary>
            /// Coin is explicitly 0, so Cash is 1.
            /// </summary>
            Coin = 0,
            Cash,
        }

        [SerializeField]
        private Scroller ExchangeList;

        [SerializeField]
        private GameObject ExchangeTabPrefab;

        [SerializeField]
        private float ExchangeTabSize = 0.0f;

        [SerializeField]
        private Vector3 ExchangeTabOffset = new Vector3(0.0f, 0.0f, 0.0f);

        /// <summary>
        /// Defaults to Coin unless set on the instance.
        /// </summary>
        public ExchangePanelType Type = ExchangePanelType.Coin;

        public void Initialize() { }

        private void Close()
        {
            Hide();
        }
    }
}
