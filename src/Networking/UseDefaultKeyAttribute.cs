using System;

namespace President.Networking
{
	/// <summary>
	/// Marks a request sent before the player has a key of their own (asset version, account
	/// login), so the requester signs it with the application's default key. With
	/// Credentials.dontEncrypt nothing is signed and the marker has no effect.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class, Inherited = true, AllowMultiple = false)]
	public class UseDefaultKeyAttribute : Attribute
	{
	}
}
