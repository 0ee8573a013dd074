/*
 * Extends both IEnumerable and IEnumerable<Vector2>, so implementers supply both GetEnumerator
 * methods along with Contains, Count and a connected flag.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace President.Models {

	public interface IArea : IEnumerable, IEnumerable<Vector2>  {
		bool connected { get; }
		bool Contains (Vector2 pos);
		int Count { get; }
	}

}
