namespace President.Models
{
	/// <summary>
	/// 温泉イベント
	/// </summary>
	[SubClass(EventModelType.SPA)]
	public class SpaEventModel : EventModel
	{
	}
}
