/*
 * Exposes a read-only string hash, and IHashSettable is the interface that sets one.
 */
using UnityEngine;
using System.Collections.Generic;
using Hash = System.Collections.Generic.Dictionary<string, object>;
using List = System.Collections.Generic.List<object>;

namespace President.Models {
	public interface IHasHash {
		string hash { get; }
	}
}
