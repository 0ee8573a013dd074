using System;

namespace President.Grid
{
	public partial class Attacker
	{
		/// <summary>
		/// Enters STATE unless it is already the current state (then nothing runs, not even the
		/// initializer). Returns whether it entered.
		/// </summary>
		private bool TryEnter<STATE>(Action<STATE> initializer) where STATE : AttackerState
		{
			var current = this.GetCurrentState();
			if (current != null && current.GetType() == typeof(STATE))
				return false;
			this.State().Enter<STATE>(initializer);
			return true;
		}
	}
}
