/*
 * Keeps every child collider disabled while the Animation on this object plays and re-enables them
 * once it stops.
 */
using UnityEngine;

namespace President.UI
{
	public class ColliderCheck : MonoBehaviour
	{
		private Animation m_anim;

		/// <summary>
		/// Colliders are assumed enabled at start; the cached flag means the collider list is only
		/// fetched when the state changes.
		/// </summary>
		private bool m_activeCollider = true;

		/// <summary>
        /// 初期化
        /// </summary>
		protected void Awake()
		{
			m_anim = GetComponent<Animation> ();
		}

        /// <summary>
        /// 更新
        /// </summary>
		protected void Update()
		{
			SetCollider (!m_anim.isPlaying);
		}

        /// <summary>
        /// コライダーを設定
        /// </summary>
        /// <param name="flag">コライダーのフラグ</param>
		private void SetCollider(bool flag)
		{
			if (m_activeCollider == flag) {
				return;
			}

			m_activeCollider = flag;

			var c = GetComponentsInChildren<Collider> ();
			for (int i = 0; i < c.Length; ++i) {
				c [i].enabled = flag;
			}
		}
	}
}
