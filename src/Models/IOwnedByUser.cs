/*
 * Exposes a Users.Ref to the owning user.
 */
using UnityEngine;

namespace President.Models {
	public interface IOwnedByUser  {

		Users.Ref user { get; }
	}
}
