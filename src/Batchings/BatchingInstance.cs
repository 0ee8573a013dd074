using UnityEngine;

namespace President.Batchings {
	/// <summary>
	/// Something drawn through an IBatchingManager, together with the others of its layer.
	/// </summary>
	public class BatchingInstance : MonoBehaviour {
	}
}
