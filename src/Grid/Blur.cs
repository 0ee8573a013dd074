using UnityEngine;

namespace President.Grid
{
	/// <summary>
	/// The blur image effect on a camera; blurSize is how strong it is. It draws only while
	/// enabled.
	/// </summary>
	public class Blur : MonoBehaviour
	{
		public float blurSize = 0f;
	}
}
