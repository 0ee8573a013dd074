/*
 * Shows a screenshot texture inside a frame sized from the screen, and can later remove both.
 */
using UnityEngine;

namespace President.Views {
    /// <summary>
    /// スクリーンショットを共有するパネル
    /// </summary>
    [IgnoreWhenNotReady]
    [UnselectGrid]
    public class PanelShareScreenShot : BasicPanel
    {
        private const float TEXTURE_REDUCE_RATE = 1.5f;

        /// <summary> スクリーンショットを表示するスプライト </summary>
        [SerializeField]
        private tk2dSpriteFromTexture m_texture;
        [SerializeField]
        private tk2dSlicedSprite m_baseTexture;

        public void SetTexture(Texture texture)
        {
            // rate is the screen's height in units of 480 pixels, so Screen.height / (3 * rate)
            // always comes to 160.
            float rate = Screen.height / 480f;
            m_texture.Create(tk2dSpriteCollectionSize.Explicit(Screen.height / (3 * rate), Screen.height), texture, tk2dBaseSprite.Anchor.MiddleCenter);
            // On 1280x720, rate is 1.5, so the frame is 1280 / 2.25 + 20 ≈ 588.9 wide and 720 /
            // 2.25 + 20 = 340 high.
            m_baseTexture.dimensions = new Vector2(Screen.width / (TEXTURE_REDUCE_RATE * rate) + 20, Screen.height / (TEXTURE_REDUCE_RATE * rate) + 20);
        }

        public void RemoveTexture()
        {
            if (m_texture != null)
            {
                Destroy(m_texture);
                // The frame's parent is hidden along with the destroyed sprite component.
                m_baseTexture.transform.parent.gameObject.SetActive(false);
            }
        }
    }
}
