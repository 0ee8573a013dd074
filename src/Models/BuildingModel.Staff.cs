using System.Collections.Generic;
using UnityEngine;

namespace President.Models
{
	public partial class BuildingModel
	{
		/// <summary>
		/// The position in hundredths of a cell, as the staff skill effects lay out their copies.
		/// </summary>
		public int mapX { get { return x * 100; } }
		public int mapY { get { return y * 100; } }

		/// <summary>
		/// The staff effects combined on this building (StaffEffectTotalCollectCoin...), which
		/// StaffInvokeEffectState plays after the skill.
		/// </summary>
		public readonly List<Component> staffCombinedEffect = new List<Component>();
	}
}
