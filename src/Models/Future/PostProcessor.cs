/*
 * Base for work done as a side effect of asking for the next event: GetNextEvent runs PostProcess
 * and reports Never, so Take is never scheduled.
 */
using System;

namespace President.Models.Future
{
	public abstract class PostProcessor : Takable<object>
	{
		protected abstract void PostProcess();

		protected override Event GetNextEvent()
		{
			PostProcess();

			return Never;
		}

		protected override void Take(object context)
		{
			throw new InvalidOperationException("postprocesser can't take");
		}
	}
}
