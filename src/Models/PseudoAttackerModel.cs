/*
 * Builds an attacker model with no live attacker behind it, either from a specialist item by
 * taking that item's attacker def, or from an attacker def aimed at a fixed point.
 */
using UnityEngine;
using President.Models.Defs;

namespace President.Models {
	public class PseudoAttackerModel : AttackerModel {
		private Def<ItemDef>.Ref<SpecialistItemDef> m_item;

		public PseudoAttackerModel() {}

		public PseudoAttackerModel(Def<ItemDef>.Ref<SpecialistItemDef> item) {
			m_item = item;
			m_def = item.Value.attacker.Reference;
		}

		/// <summary>
		/// Only this constructor sets a target; the item constructor leaves it to the base.
		/// </summary>
		public PseudoAttackerModel(AttackerDef attacker,Vector2 target) {
			m_def = attacker.Reference;
			m_target = new AttackTargetModel(target);
		} 

		public SpecialistItemDef item {
			get {
				return m_item.Value;
			}
		}
	}
}
