namespace President.Batchings {
	/// <summary>
	/// Names the batched layer an ILayeredBatchingInstance belongs to; equal keys share a layer.
	/// </summary>
	public struct LayerKey {
	}
}
