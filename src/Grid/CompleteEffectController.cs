using UnityEngine;

namespace President.Grid
{
	/// <summary>
	/// Plays the "complete" effect over a building when its construction or a rank-up is
	/// finished.
	/// </summary>
	public class CompleteEffectController : BuildingHandler
	{
		[System.Serializable]
		public class Params
		{
			[SerializeField]
			public GameObject completeEffectPrefab;
		}

		private const float EFFECT_TIME = 3f;

		public void ShotComplete()
		{
			var prefab = parameters.completeEffectController.completeEffectPrefab;
			var effect = prefab != null ? (GameObject)Instantiate(prefab) : new GameObject("CompleteEffect");
			effect.transform.parent = building.balloonRoot;
			effect.transform.localPosition = Vector3.zero;
			Destroy(effect, EFFECT_TIME);
		}
	}
}
