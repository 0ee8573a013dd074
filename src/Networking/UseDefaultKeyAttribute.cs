using System;

namespace President.Networking
{
	/// <summary>
	/// Marks a request that is sent before the player has a key of their own (asset version,
	/// account login), so it would be signed with the application's default key. Requests go out
	/// unsigned here (Credentials.dontEncrypt), so ApiRequester does not read the marker.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class, Inherited = true, AllowMultiple = false)]
	public class UseDefaultKeyAttribute : Attribute
	{
	}
}
