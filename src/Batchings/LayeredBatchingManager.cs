using System.Collections.Generic;
using UnityEngine;

namespace President.Batchings
{
	/// <summary>
	/// Owns the shared materials that the city's batched layers draw with, so that a mode (PvP)
	/// can swap their shaders in one place.
	/// </summary>
	public class LayeredBatchingManager : SingletonBehaviour<LayeredBatchingManager>
	{
		[SerializeField]
		private List<Material> m_materials = new List<Material>();

		public IEnumerable<Material> Materials { get { return m_materials; } }
	}
}
