/*
 * A PanelWebView with an extra serialized title sprite, which SetTitle sets from the given
 * SpriteRepresentation.
 */
using UnityEngine;
using President.Models.Apis;
using President.Models.Defs;

using President;

namespace President.Views
{
	/// <summary>
	/// ランキング
	/// </summary>
	[UnselectGrid]
	[IgnoreWhenNotReady]
	public class PanelWebViewRanking : PanelWebView
	{
		#region Get/Set
		#endregion

		#region Method
		/// <summary>
		/// 表示する主要なスプライトのセッティング
		/// </summary>
		/// <param name="sr">タイトルのスプライト</param>
		public void SetTitle(SpriteRepresentation sr)
		{
			// m_title must be assigned in the inspector before SetTitle is called.
			this.m_title.SetSprite(sr);
		}
		#endregion

		#region Field
		/// <summary> タイトルスプライト </summary>
		[SerializeField]
		protected tk2dSprite m_title;
		#endregion
	}
}
