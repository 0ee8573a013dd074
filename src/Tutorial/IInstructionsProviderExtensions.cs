/*
 * GetFeatures ignores the provider and yields every value of FeatureType, in the order that
 * Enum.GetValues returns them.
 */
namespace President.Tutorial
{
	using UnityEngine;
	using System.Collections;
	using System.Collections.Generic;
	using President.Tutorial.Defs;
	using President.Models;

	internal static class IInstructionsProviderExtensions
	{
		public static IEnumerable<FeatureType> GetFeatures(this IInstructionsProvider provider)
		{
			foreach(FeatureType feature in System.Enum.GetValues(typeof(FeatureType)))
			{
				yield return feature;
			}
		}
	}
}
