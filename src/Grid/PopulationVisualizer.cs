using System.Collections;
using UnityEngine;

namespace President.Grid
{
	/// <summary>
	/// Shows a change of population coming from one place (people flying off a building). A shot
	/// takes SHOT_TIME seconds; isComplete tells when the last one is over. context counts the
	/// shots asked for.
	/// </summary>
	public class PopulationVisualizer : MonoBehaviour
	{
		private const float SHOT_TIME = 1f;

		private int m_running;

		public int context { get; set; }

		public bool isComplete { get { return m_running == 0; } }

		/// <summary>
		/// Shows value people arriving (or leaving, when negative).
		/// </summary>
		public void Shot(long value)
		{
			StartCoroutine(Play(value));
		}

		private IEnumerator Play(long value)
		{
			m_running++;
			yield return new WaitForSeconds(SHOT_TIME);
			m_running--;
		}
	}
}
