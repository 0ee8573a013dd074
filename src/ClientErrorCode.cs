namespace President
{
	/// <summary>
	/// Codes of errors the client raises itself. AssignCode shows the number after the message.
	/// </summary>
	public enum ClientErrorCode
	{
		NONE,
		INCONSISTENT_ACTION,
		ERROR_IN_MULTI_EXECUTOR,
		HANDLE_INCOMPATIBLE_ACTION,
		DEF_LOADING_ERROR,
	}
}
