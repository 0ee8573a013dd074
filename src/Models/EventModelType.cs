namespace President.Models
{
	/// <summary>
	/// The kinds of event the server announces; the name is the "type" label of an EventModel
	/// and the type string sent when an event is requested again.
	/// </summary>
	public enum EventModelType
	{
		NOT_IMPL,
		SHOP,
		SPA,
		RESTAURANT,
		CAPTURE,
		BATTLE,
	}
}
