using UnityEngine;

namespace President.Models.Defs
{
	/// <summary>
	/// レベルに関する情報を所持するインターフェイス
	/// </summary>
	public interface ILevelable
	{
		/// <summary>
		/// レベルの値を取得します
		/// </summary>
		int GetValue();
		/// <summary>
		/// 目標のレベルの値を取得します。
		/// このメソッドが存在しているのは、時間によるレベルの変動を実装するかもしれないためです。
		/// 目標値が不定である場合は 0 で問題ありません。
		/// </summary>
		long GetTargetValue();
		/// <summary>
		/// タグを取得します、これは汎用のプロパティであり、 nullableです
		/// </summary>
		/// <value>The tag.</value>
		object tag { get; }
	}
}
