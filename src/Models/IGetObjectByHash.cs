/*
 * Looks up an untyped object by its string hash.
 */
using UnityEngine;

namespace President.Models {
	public interface IGetObjectByHash {

		object GetObjectByHash(string hash);
	}
}
