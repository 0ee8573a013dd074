/*
 * BalanceValue holds a population, business and environment score and derives a trigger value that
 * shows which score stands out from the other two. The constructor records the largest score,
 * floored at zero, as max. GetHappeningTrigger scales each score by max and then subtracts the
 * mean of the other two.
 */
using UnityEngine;
using System.Linq;

namespace President.Models
{
	public class BalanceValue
	{
		public BalanceValue(float population, float business, float environment)
		{
			this.population = population;
			this.business = business;
			this.environment = environment;
			this.max = new float[] { population, business, environment }.MaxOrDefault(x => Mathf.Max(0f, x));
		}
		/// <summary>
		/// Population is always set to 1, and the other two become ratios against the level
		/// definition. For example, increasePerSec 50 against a level value of 100 gives a business
		/// score of 0.5.
		/// </summary>
		public BalanceValue(President.Models.Defs.LevelDef level, int population, int increasePerSec, int environment)
			: this ( 1,  increasePerSec / (float)level.increasePerSec, environment / (float)level.environment) { }

		public float population {get; private set;}
		public float business {get; private set;}
		public float environment {get; private set;}
		
		public float max { get; private set; }

		public BalanceValue GetHappeningTrigger()
		{
			// If every score is zero or negative, max is 0, so the result is all zeros and no
			// division by zero happens.
			if(this.max == 0f)
			{
				return new BalanceValue(0f, 0f, 0f);
			}
			else
			{
				var population = this.population / this.max;
				var business = this.business / this.max;
				var environment = this.environment / this.max;
				// For example, scores (1, 0.5, 0) give max 1, and the result is p 1−0.25=0.75, b
				// 0.5−0.5=0 and e 0−0.75=−0.75.
				return new BalanceValue(
					population - (business + environment) * 0.5f,
					business - (population + environment) * 0.5f,
					environment - (population + business) * 0.5f
				);
			}
		}

		public override string ToString ()
		{
			return string.Format ("p: {0}, b: {1}, e: {2}", this.population, this.business, this.environment);
		}
	}
}
