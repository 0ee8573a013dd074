/*
 * Builds a rival-city login model for a single-player pseudo attack. The constructor fills the
 * base model's state directly from the given user, buildings, attacker items and duration. It
 * creates one area from area definition 1, plus empty happenings and reservations. The model
 * carries optional tutorial instructions and scene references and reports itself as pseudo and not
 * multi.
 */
namespace President.Models {
    using System;
    using System.Collections.Generic;
    using UnityEngine.Networking;
    using President.Tutorial;

	public class PseudoAttackLoginModel : RivalCityLoginModel {
		private SerializableAsset<Instructions>.Ref m_instructions;
		private Def<Models.Defs.SceneDef>.Ref m_scene;

		public PseudoAttackLoginModel(UserModel user, Buildings buildings, SerializableAsset<Instructions>.Ref nextInstructions, UserModel originalUser, Def<Models.Defs.SceneDef>.Ref scene, int areaRange, List<ItemModel> attackers, TimeSpan duration) {
			m_user = user;
			m_self = user;
			m_buildings = buildings;
			m_instructions = nextInstructions;
			m_scene = scene;
			m_reservedHappening = new List<HappeningReservedModel>();
            m_areas = new Areas();

            var area = new AreaModel(Def<Models.Defs.AreaDef>.Get(1), areaRange);
            (area as IHashSettable).SetHash(m_user.currentAreaHash);
            m_areas.Add(area);

            m_happenings = new Happenings();
            this.originalUser = originalUser;

			// Attacker items are added to the passed user's own item store, so the caller's
			// UserModel is changed. Counts are cast to uint.
			foreach (var item in attackers) {
				user.items.Add(item.item, (uint)item.count);
			}

			m_attackTimeDuration = duration;
		}

		override public bool isMulti {
			get { return false; }
		}

		override public bool isPseudo {
			get { return true; }
		}

		override public Instructions instructions {
			get {
				// Returns null when no instructions reference was given.
				return m_instructions != null ? m_instructions.value : null;
			}
		}

        public UserModel originalUser { get; private set; }

		override public int compatibleVersion {
			get { return App.Env.compatibilityVersion; }
		}

		public Models.Defs.SceneDef scene {
			get { return m_scene.Value; }
		}

		/// <summary>
		/// The scene getter reads m_scene.Value without a null check, so callers should test
		/// hasScene first.
		/// </summary>
		public bool hasScene {
			get { return m_scene != null; }
		}
	}
}
