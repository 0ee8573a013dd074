/*
 * Lets a batching instance report the LayerKey it is grouped under.
 */
using UnityEngine;

namespace President.Batchings {
	public interface ILayeredBatchingInstance {
		LayerKey GetLayerKey();
	}
}
