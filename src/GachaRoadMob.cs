/*
 * Controls a Mob that appears during the gacha paving scene: Setup places it hidden at zero scale,
 * and Disp later shows it waving while it grows to its final scale.
 */
using UnityEngine;
using President.Grid;

namespace President {
    /// <summary>
    /// ガチャの舗装中に出る人（モブ）を操る。
    /// </summary>
    public class GachaRoadMob : MonoBehaviour {
        private Mob mob = null;
        private Vector3 endScale = Vector3.one * 0.01f;

        /// <summary>
        /// 初期化。
        /// </summary>
        void Awake() {
            mob = GetComponent<Mob>();
        }

        /// <summary>
        /// Mobの初期位置を設定する。
        /// </summary>
        /// <param name="offset">初期位置からのオフセット。</param>
        public void Setup(Vector3 offset) {
            // Fixed local spot plus the caller's offset, tilted 30 degrees and turned 180 degrees
            // around Y.
            transform.localPosition = new Vector3(0, 3.34f, -0.7f) + offset;
            transform.localRotation = Quaternion.Euler(30f, 180f, 0);
            transform.localScale = Vector3.zero;
            gameObject.SetActive(false);
        }

        /// <summary>
        /// Mobを出す。
        /// </summary>
        public void Disp() {
            gameObject.SetActive(true);
            mob.anime.Play("waveHand");
            // Starts from a tiny scale and tweens over 0.5 s to endScale, 0.01 on each axis.
            transform.localScale = Vector3.one * 0.00001f;
            iTween.ScaleTo(
                gameObject,
                iTween.Hash("scale", endScale, "time", 0.5f, "easetype", iTween.EaseType.easeOutQuad)
            );
        }
    }
}
