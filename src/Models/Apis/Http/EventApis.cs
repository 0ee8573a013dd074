using President.Networking;

namespace President.Models.Apis
{
	/// <summary>
	/// The current state of one event; type is the event's kind.
	/// </summary>
	[EntryPoint("/events/show")]
	public class EventShow : Api<EventModel>
	{
		[PostParam("eventId")]
		protected int m_eventId;
		[PostParam("type")]
		protected string m_type;

		public EventShow(int eventId, string type)
		{
			m_eventId = eventId;
			m_type = type;
		}
	}
}
