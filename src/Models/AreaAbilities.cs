/*
 * Holds area abilities and reports changes through OnEvent. The add and remove hooks raise CREATE
 * or DELETE. ReSetting raises DELETE_ALL, then one INITIALIZE for each ability after re-invoking
 * it. The class also answers two queries: whether a user's abilities of one type cover a
 * building's area, and the highest move price rate for a user.
 */
using System.Linq;
using System.Collections.Generic;

using President.Common;

namespace President.Models
{
	public class AreaAbilities : CollectionManager<AreaAbilityModel>
	{
		public enum EventType
		{
			INITIALIZE,
			CREATE,
			DELETE,
			DELETE_ALL
		}

		public class Event
		{
			public Event(EventType type, AreaAbilityModel ability)
			{
				this.type = type;
				this.model = ability;
			}

			public EventType type { get; private set; }
			public AreaAbilityModel model { get; private set; }
		}

		/// <summary>
		/// Starts with an empty handler so the event can be raised without a null check.
		/// </summary>
		public event System.Action<Event> OnEvent = x => {};

		public AreaAbilities()
		{
		}

		public void ReSetting()
		{
			// DELETE_ALL carries a null model, so listeners must not read it for this type.
			OnEvent(new Event(EventType.DELETE_ALL, null));
			foreach (var val in this) {
				val.InitialInvoke();
				OnEvent(new Event(EventType.INITIALIZE, val));
			}
		}

		public void Add(AreaAbilityModel val)
		{
			base.Add(val);
		}

		protected override void OnAddElement(AreaAbilityModel element)
		{
			OnEvent(new Event(EventType.CREATE, element));
			base.OnAddElement(element);
		}

		public void Remove(AreaAbilityModel val)
		{
			base.Remove(val);
		}

		protected override void OnRemoveElement(AreaAbilityModel element)
		{
			OnEvent(new Event(EventType.DELETE, element));
			base.OnRemoveElement(element);
		}

		public bool
		IsEffectAreaAbilities<T>(BuildingModel building)
		where T : AreaAbilityModel
		{
			var mine =
				this.OfType<T>()
				.Where(x => x.IsTarget(building.user.GetValue(Session.current)));
			return mine.Select(x => (IArea)x.area).IsSuperSetOf(building.GetArea());
		}

		/// <summary>
		/// If several matching abilities apply, the largest rate wins. If none apply, the neutral
		/// rate of 1 is returned.
		/// </summary>
		public int GetMovePriceChangeRate(UserModel user)
		{
			var list = this.Where(x => x.user.IsSameUser(user))
				.OfType<MovePriceChangeAbilityModel>();
			if (list.Any()) {
				return list.Max(x => x.rate);
			}
			return 1;
		}
	}
}
