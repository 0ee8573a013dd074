using System.Runtime.CompilerServices;
using UnityEngine;

namespace President
{
	public static class StateExtensions
	{
		/// <summary>
		/// The current state of each owner. Entries go away with their owner.
		/// </summary>
		internal sealed class Slot
		{
			public MonoBehaviour current;
		}

		static readonly ConditionalWeakTable<MonoBehaviour, Slot> s_slots = new ConditionalWeakTable<MonoBehaviour, Slot>();

		internal static Slot GetSlot(MonoBehaviour owner)
		{
			return s_slots.GetValue(owner, x => new Slot());
		}

		public static StateManager<T> State<T>(this T owner) where T : MonoBehaviour
		{
			return new StateManager<T>(owner);
		}

		/// <summary>
		/// Null while the owner has entered no state, or when its state is not a State&lt;T&gt;.
		/// </summary>
		public static State<T> GetCurrentState<T>(this T owner) where T : MonoBehaviour
		{
			Slot slot;
			if (ReferenceEquals(owner, null) || !s_slots.TryGetValue(owner, out slot))
			{
				return null;
			}
			return slot.current as State<T>;
		}
	}
}
