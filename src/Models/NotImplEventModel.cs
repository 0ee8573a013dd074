namespace President.Models
{
	/// <summary>
	/// An event of a kind this client has nothing to show for; it is kept only for its period.
	/// </summary>
	[SubClass(EventModelType.NOT_IMPL)]
	public class NotImplEventModel : EventModel
	{
	}
}
