/*
 * Base for user condition checks; the attribute picks the subclass by its string type field.
 */
using System;
using President.Models.Defs;

namespace President.Models
{
	[SuperClass(typeof(TriggerType), "type", SuperClass.Type.STRING)]
	public abstract class Trigger
	{
		protected Trigger(){}
		
		public abstract bool IsValid(UserModel user);
	}
}
