/*
 * Tracks a supplied amount together with the SupplierEntry users that share it. ChangeValue hands
 * every user over to another SupplyingValue and then forgets them all.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Assertions;

namespace President.Models
{
	public class SupplyingValue : Debuggable
	{
		static Logger logger = new Logger("resource dispatcher");

		/// <summary>
		/// value may change, while originalValue keeps the amount given at construction.
		/// </summary>
		public int value;
		int m_originalValue;

		public int originalValue
		{
			get { return m_originalValue; }
			set { m_originalValue = value; }
		}

		LinkedList<SupplierEntry> m_users = new LinkedList<SupplierEntry>();

		public LinkedList<SupplierEntry> users
		{
			get { return m_users; }
		}


		public SupplyingValue(int value, SupplierEntry user)
		{
			this.value = value;
			this.originalValue = value;
			m_users.AddFirst(user);
		}

		/// <summary>
		/// Users are notified from the front of the list, which is newest first because Add and the
		/// constructor use AddFirst. The list is cleared afterwards.
		/// </summary>
		public void ChangeValue(SupplyingValue newValue)
		{
			for (var node = m_users.First; node != null; node = node.Next)
			{
				node.Value.OnChangeSupplyingValue(newValue);
			}
			m_users.Clear();
		}

		public void Add(SupplierEntry user)
		{
			m_users.AddFirst(user);
		}

		public override string ToString()
		{
			return string.Format("{0}, ({1}, {2})", base.ToString(), value, originalValue);
		}
	}

}
