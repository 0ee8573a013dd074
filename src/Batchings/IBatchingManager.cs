/*
 * Lets a batching manager add, remove or replace a BatchingInstance.
 */
using UnityEngine;
using President.Grid;

namespace President.Batchings {
	public interface IBatchingManager {

		void Add(BatchingInstance instance);
		void Remove(BatchingInstance instance);
		void Replace(BatchingInstance instance);

	}

}
