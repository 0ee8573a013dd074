/*
 * Extensions that search a sequence of building passive skills for a casino skill, either testing
 * presence or fetching it.
 */
using System.Linq;
using System.Collections.Generic;
using President.Models.Defs;

namespace President.Models.Skills
{
	public static class CasinoPassiveSkillExtensions
	{
		/// <summary>
		/// カジノ用のスキルを持っているか
		/// </summary>
		/// <param name="model">Model.</param>
		public static bool HasCasinoSkill(this IEnumerable<BuildingPassiveSkill> model)
		{
			return model.Any(x => x is CasinoPassiveSkill);
		}

		/// <summary>
		/// カジノ用のスキルを返す
		/// </summary>
		/// <param name="model">Model.</param>
		public static CasinoPassiveSkill GetCasinoSkill(this IEnumerable<BuildingPassiveSkill> model)
		{
			// Yields the first match in sequence order, or null when none exists.
			return model.FirstOrDefault(x => x is CasinoPassiveSkill) as CasinoPassiveSkill;
		}
	}
}
