using System.Collections;
using UnityEngine;
using President.Models;

namespace President.Grid
{
	/// <summary>
	/// The gift capsule a visitor holds. Open plays the opening, which shows the reward inside.
	/// </summary>
	public class VisitorCapsule : MonoBehaviour
	{
		private const float OPEN_TIME = 1f;

		public Reward reward { get; private set; }

		public IEnumerator Open(Reward reward)
		{
			this.reward = reward;
			yield return new WaitForSeconds(OPEN_TIME);
		}
	}
}
