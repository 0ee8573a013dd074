/*
 * Bundles what a building promotion needs: the promotion definition, the main building, the
 * material buildings and two flags. The definition is stored as a reference and reads back as null
 * when it is unset or no longer valid. GetAllBuildings yields the main building first, then any
 * materials.
 */
using System.Collections.Generic;

namespace President.Models
{
	/// <summary>
	/// 昇格時に必要になる装飾品のコンテキスト。
	/// </summary>
	public class PromotionContext
	{
		public PromotionContext(Defs.BuildingPromotionDef promotion, BuildingModel mainBuilding, List<BuildingModel> materials, bool rotation, bool executable = true)
		{
			this.promotion = promotion;
			this.mainBuilding = mainBuilding;
			this.materials = materials;
			this.rotation = rotation;
			this.executable = executable;
		}

		private Def<Defs.BuildingPromotionDef>.Ref m_promotion;
		public Defs.BuildingPromotionDef promotion
		{
			get { return m_promotion == null || !m_promotion.isValid ? null : m_promotion.Value; }
			private set { m_promotion = value != null ? value.Reference : null; }
		}
		public BuildingModel mainBuilding { get; private set; }
		public List<BuildingModel> materials { get; private set; }
		public bool rotation { get; private set; }
		public bool executable { get; private set; }

		public IEnumerable<BuildingModel> GetAllBuildings()
		{
			yield return mainBuilding;
			if (materials != null)
			{
				foreach (var m in materials)
				{
					yield return m;
				}
			}
		}
	}
}
