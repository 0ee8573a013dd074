/// <summary>
/// A Google account on the device, as the native side lists it: the mail address and the key
/// that proves it.
/// </summary>
public class GoogleAccount
{
	public string name { get; set; }

	public string key { get; set; }
}
