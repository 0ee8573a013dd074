namespace President.ViewModels
{
	using System.Collections.Generic;
	
	/// <summary>
	/// IHasChildren.
	/// 
	/// 子ViewModelを所持するインタフェース.
	/// </summary>
	public interface IHasChildren
	{
		/// <summary>
		/// 子要素を取得する.
		/// </summary>
		/// <returns>子ViewModelの列挙群.</returns>
		IEnumerable<ViewModel> GetChildren();
	}
}
