/*
 * After each step, rebuilds promotionContext on the user's promotable buildings. All are cleared
 * first, then each non-null next context is assigned to every building it involves.
 */
namespace President.Models.Future
{
    using System.Collections.Generic;
    using System.Linq;

    public class BuildingPromotableProcessor : PostProcessor, IProxyableCalculator
	{
		protected UserModel m_user;
		HashSet<BuildingModel> m_used = new HashSet<BuildingModel>();

		public virtual void Setup(UserModel user) {
			m_user = user;
		}

		protected override void PostProcess() {
			m_used.Clear();
			var promotables = m_user.buildings.promotableBuildings[m_user];
			var contexts = promotables.Select(x => x.GetNextContext(m_user)).Where(x => x != null);

			foreach (var building in promotables) {
				building.promotionContext = null;
			}

			foreach (var context in contexts) {
				foreach (var building in context.GetAllBuildings()) {
					// An earlier context is kept only when executable; otherwise a later one
					// overwrites it, so executable contexts win.
					if (building.promotionContext == null || !building.promotionContext.executable) {
						building.promotionContext = context;
					}
				}
			}
		}
	}
}
