/*
 * Describes population thresholds with business and environment values, and blends the two
 * neighbouring entries for a given population. Through ILevelable each entry reports its id as
 * value and its population as target, all under one shared tag, which the level indexer uses in
 * GetByValue.
 */
using UnityEngine;

namespace President.Models.Defs
{
	public class BalanceDef: Def<BalanceDef>, ILevelable
	{
		public static readonly object defaultTag = 1;
		int ILevelable.GetValue()
		{
			return this.id;
		}
		long ILevelable.GetTargetValue()
		{
			return this.m_population;
		}
		object ILevelable.tag
		{
			get
			{
				return BalanceDef.defaultTag;
			}
		}
		public int population
		{
			get
			{
				return this.m_population;
			}
		}
		public int business
		{
			get
			{
				return this.m_business;
			}
		}
		public int environment
		{
			get
			{
				return this.m_environment;
			}
		}
		/// <summary>
		/// The weight is how far value lies between the two populations, clamped to 0..1:
		/// populations 100 and 200 with value 150 give 0.5. When no next entry exists, both sides
		/// are the same entry and InverseLerp returns 0.
		/// </summary>
		public static BalanceDef.Blending GetByValue(int value)
		{
			var indexer = Def<BalanceDef>.Indexer<LevelIndexer>();
			var balance1 = indexer.Get<BalanceDef>(value, BalanceDef.defaultTag);
			var balance2 = indexer.GetNext<BalanceDef>(balance1);
			if (balance2 == null)
			{
				balance2 = balance1;
			}
			return new BalanceDef.Blending{
				balance1 = balance1,
				balance2 = balance2,
				weight = Mathf.InverseLerp(balance1.population, balance2.population, value)
			};
		}
		[SerializableFieldAttribute("population")]
		private XorInt m_population;
		[SerializableFieldAttribute("business")]
		private XorInt m_business;
		[SerializableFieldAttribute("environment")]
		private XorInt m_environment;
		public BalanceDef()
		{
		}
		public struct Blending
		{
			public BalanceDef balance1;
			public BalanceDef balance2;
			public float weight;
		}
	}
}
