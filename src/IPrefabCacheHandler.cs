/*
 * Prefab cache callbacks: a handler gets only OnRelease, while the root gets OnAcquire and
 * OnRelease.
 */
using UnityEngine;

namespace President {
	public interface IPrefabCacheHandler {

		void OnRelease();
	}

	public interface IPrefabCacheHandlerRoot {

		void OnAcquire();
		void OnRelease();
	}
}
