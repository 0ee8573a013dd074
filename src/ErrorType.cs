namespace President
{
	/// <summary>
	/// How an Error is handled: NONE is no error; CRITICAL reboots after the alert; BANNED shows
	/// the banned page. The server sends the member name.
	/// </summary>
	public enum ErrorType
	{
		NONE,
		NORMAL,
		CRITICAL,
		BANNED,
	}
}
