namespace President.Models {
	///<summary>
	/// President.Button.Modeで. オート操作ではない.
	/// </summary>
	public enum EventType {

		///<summary>
		/// 実装されていません
		/// </summary>
		NOTIMPL 	= 0,

		/// <summary>
		/// Explicit values 1 to 5; NOTIMPL (0) marks unimplemented types.
		/// </summary>
		CAPTURE 	= 1,
		SHOP 		= 2,
		BATTLE 		= 3,
		RESTAURANT 	= 4,
		SPA 		= 5,
	}
}
