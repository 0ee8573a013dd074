using System.Collections.Generic;
using UnityEngine;

namespace President.Grid
{
	/// <summary>
	/// Draws the animated (skinned) parts of a building's sprite together: Combine gathers the
	/// skinned renderers under the sprite into CombinedRenderers, which colour and visibility
	/// changes then reach. Acquire gives the sprite's combiner (made once), or null when the
	/// sprite has no skinned parts.
	/// </summary>
	public class SkinnedMeshCombiner : MonoBehaviour
	{
		private List<Renderer> m_renderers = new List<Renderer>();

		public IEnumerable<Renderer> CombinedRenderers { get { return m_renderers; } }

		public static SkinnedMeshCombiner Acquire(GameObject sprite)
		{
			if (sprite.GetComponentsInChildren<SkinnedMeshRenderer>(true).Length == 0)
			{
				return null;
			}
			return sprite.GetComponent<SkinnedMeshCombiner>() ?? sprite.AddComponent<SkinnedMeshCombiner>();
		}

		public void Combine()
		{
			m_renderers.Clear();
			m_renderers.AddRange(GetComponentsInChildren<SkinnedMeshRenderer>(true));
		}
	}
}
