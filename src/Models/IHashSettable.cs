/*
 * Sets an object's string hash, which IHasHash exposes.
 */
using UnityEngine;

namespace President.Models {
	public interface IHashSettable {

		void SetHash(string hash);
	}
}
