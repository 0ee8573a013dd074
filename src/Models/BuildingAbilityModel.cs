/*
 * BuildingAbilityModel is the timer base for building ability states. The SuperClass attribute
 * selects the concrete subclass from the string "type" field.
 */
using UnityEngine;
using President.Models.Defs;
using President.Models;

namespace President.Models
{
	[SuperClass(typeof(BuildingAbilityType), "type", SuperClassAttribute.Type.STRING)]
	public class BuildingAbilityModel : TimerModel
	{
		public BuildingAbilityModel(){}
		public BuildingAbilityModel(System.DateTime start, System.DateTime complete, string hash) : base(start, complete, hash){}

		/// <summary>
		/// This hook does nothing by default. Subclasses such as the broken state override it.
		/// </summary>
		public virtual void DeleteInvoke(UserModel user, BuildingModel building) { }
	}
}
