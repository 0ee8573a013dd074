/*
 * Defines the crime happening, registered for HappeningType.CRIME, with a size subtype and a
 * single fixed range.
 */
using System;
using Message;
using UnityEngine;

namespace President.Models.Defs
{
	[SubClass(HappeningType.CRIME), StaticSerializable]
	public class CrimeHappeningDef : RangedHappeningDef
	{
		[SerializableField("subType", "度合い"), TemporaryOptional]
		protected HappeningSize m_subType;
		
		public HappeningSize subType { get { return m_subType; } }
		
		/// <summary>
		/// Min and max both return the inherited m_range, so the range has no spread.
		/// </summary>
		public override int GetMinRange() { return (int)m_range; }
		public override int GetMaxRange() { return (int)m_range; }
		
		public override BuildingAbilityModel GetUnsupportAbilityModel(DateTime time, string hash)
		{
			// Calling this for a crime is an error, and it always throws.
			throw new InvalidOperationException("Crime can't available");
		}
		
		public override string completeTitle { get { return ConstantsDef.Instance.crimeCompleteTitle;} }
	}
}
