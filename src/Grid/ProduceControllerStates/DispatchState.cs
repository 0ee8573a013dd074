/*
 * Picks the produce state from the model in priority order: coin income first, then selectable
 * product items, then generated items, then fishing. Any other building gets NullState, which does
 * nothing. A building with both coin income and product items therefore always goes to
 * CoinProducer.
 */
using UnityEngine;

using System.Linq;

using Message;

using President.Models;
using President.Models.Defs;

namespace President.Grid.ProduceControllerStates
{
	public class DispatchState : Base
	{
		public DispatchState() : base() {}

		protected override void EnterImpl()
		{
			if(buildingModel.increaseCoin > 0)
			{
				Enter<CoinProducer>();
			}
			else if(buildingModel.GetProductItems().Any())
			{
				Enter<ChooseProducingItemState>();
			}
			else if(buildingModel.GetGenerateItems().Any())
			{
				Enter<AutomaticProducer>();
			}
			else if(buildingModel.isFishing)
			{
				Enter<ChooseFishingState>();
			}
			else
			{
				Enter<NullState>();
			}
		}
	}

	public class NullState : Base
	{
		public NullState() : base() {}
	}
}
