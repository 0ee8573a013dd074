namespace President.ViewModels
{
	/// <summary>
	/// IViewModelHandler.
	/// 
	/// ViewModelの変更通知に対して対応するためのインタフェース.
	/// </summary>
	public interface IViewModelHandler
	{
		/// <summary>
		/// 変更通知を受け取った際に呼び出されるので、各々の実装に従う。.
		/// </summary>
		void OnChange();
	}
}
