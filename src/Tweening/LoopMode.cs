namespace President.Tweening
{
	/// <summary>
	/// ループモード.
	/// </summary>
	public enum LoopMode
	{
		/// <summary>
		/// NONE stays first so a default LoopMode value means no looping.
		/// </summary>
		NONE,       // ループしない.
		LOOP,       // 繰り返し.
		PINGPONG,   // 戻り往復する.
	}
}
