using System.Collections.Generic;
using President.ViewModels;

namespace President.Views
{
	/// <summary>
	/// IAnimationComponent.
	/// 
	/// アニメーションを構成する要素のインタフェース.
	/// </summary>
	public interface IAnimationComponent
	{
		/// <summary>
		/// アニメーション時間の取得.
		/// </summary>
		/// <returns>アニメーション時間(秒単位).</returns>
		float GetDuration();
		
		/// <summary>
		/// 子要素の取得.
		/// </summary>
		/// <returns>子要素.</returns>
		IEnumerable<IAnimationComponent> GetChildren();
		
		/// <summary>
		/// 要素の更新処理.
		/// 
		/// animation開始からの時間を与える。
		/// </summary>
		/// <param name="time">animation開始から経過した時間.</param>
		void Sample(float time);
	}
}
