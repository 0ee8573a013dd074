using President.Models;

namespace President.Grid.ProduceControllerStates
{
	/// <summary>
	/// Idle state of a fishing building: no fishing runs for it. Once one is recorded (on entry,
	/// or when FISHING_START comes) the state waits for its collect in WaitFishingState.
	/// </summary>
	public class ChooseFishingState : Base
	{
		public ChooseFishingState() : base() {}

		protected override void EnterImpl()
		{
			if (Session.current.fishings.Get(buildingModel) != null) Enter<WaitFishingState>();
		}

		public override void OnEvent(BuildingModel.Event evt)
		{
			if (evt.type == BuildingModel.EventType.FISHING_START) Enter<WaitFishingState>();
		}
	}
}
