/*
 * Has an int id and a Reset method that takes another target.
 */
using UnityEngine;

namespace President.Models {
	public interface IEventModelTarget {

		int id { get; }
		void Reset(IEventModelTarget e);
	}
}
