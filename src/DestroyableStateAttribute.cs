using System;

namespace President
{
	/// <summary>
	/// A state of this class (or of a subclass) is destroyed when it is left. A state without it
	/// stays on its owner, disabled, and is taken again the next time its exact class is entered.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class, Inherited = true)]
	public class DestroyableStateAttribute : Attribute
	{
	}
}
