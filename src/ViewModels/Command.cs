namespace President.ViewModels
{
	/// <summary>
	/// ViewModel.
	/// 
	/// ViewModelの更新に利用する関数オブジェクト.
	/// </summary>
	/// <param name="arg">更新に利用する引数.</param>
	public delegate void CommandWithArg(object arg);
	
	/// <summary>
	/// ViewModel.
	/// 
	/// ViewModelの更新に利用する関数オブジェクト.
	/// </summary>
	public delegate void Command();
}
