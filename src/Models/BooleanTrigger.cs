/*
 * BooleanTrigger wraps a bool and calls its callback when Set changes the value. It also converts
 * implicitly to bool.
 */
using UnityEngine;
using System;

namespace President.Models
{
	public class BooleanTrigger
	{
		private bool m_hasValue = false;
		private bool m_value = false;
		private Action<bool> m_action = null;

		public BooleanTrigger()
		{
		}

		public BooleanTrigger(Action<bool> action, bool value = false)
		{
			this.m_action = action;
			this.m_value = value;
		}

		public bool value { get { return this.m_value; } }

		public void Set(bool val)
		{
			// The first Set always invokes the callback, even when it matches the value given to
			// the constructor. Later calls invoke it only when the value changes.
			var hasInvoke = !this.m_hasValue || val != this.value;
			this.m_value = val;
			this.m_hasValue = true;

			if(hasInvoke && this.m_action != null)
			{
				this.m_action.Invoke(val);
			}
		}

		public static implicit operator bool(BooleanTrigger trigger)
		{
			return trigger.value;
		}
	}
}
