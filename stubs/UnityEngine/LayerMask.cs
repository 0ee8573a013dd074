// Part of the stand-in for the Unity engine (Unity 4 API as the game calls it).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>A bit mask of layers. Layer names are Unity's built-in ones plus the ones a run adds with Engine.layerNames.</summary>
	[Serializable]
	public struct LayerMask
	{
		[SerializeField] int m_Mask;

		public int value { get { return m_Mask; } set { m_Mask = value; } }

		public static implicit operator int(LayerMask mask) { return mask.m_Mask; }
		public static implicit operator LayerMask(int intVal) { return new LayerMask { m_Mask = intVal }; }

		/// <summary>The layer index of the name, or -1.</summary>
		public static int NameToLayer(string layerName)
		{
			var names = Engine.layerNames;
			for (int i = 0; i < names.Length; i++) {
				if (names[i] == layerName) return i;
			}
			return -1;
		}
	}
}
