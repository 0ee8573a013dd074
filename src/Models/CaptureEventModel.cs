namespace President.Models
{
	/// <summary>
	/// 捕獲イベント
	/// </summary>
	[SubClass(EventModelType.CAPTURE)]
	public class CaptureEventModel : EventModel
	{
	}
}
