/*
 * Holds one FeatureController per FeatureType value, reached through an indexer, and lists which
 * feature types are kept out of automatic locking. A controller reads as true in a bool context
 * when its Locker state is unlocked.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using President.Tutorial.Defs;
using System.Linq;

namespace President.Models
{
	public class Features
	{
		Dictionary<int, FeatureController> m_features = new Dictionary<int, FeatureController> ();

		public int param{ get; set; }

		public LimitPlotCustomInstruction limiter;

		public Features ()
		{
			// Every enum value gets a controller here, so the indexer finds an entry for each
			// defined FeatureType.
			foreach (var type in Enum.GetValues(typeof(FeatureType)).Cast<FeatureType>()) {
				m_features [(int)type] = new FeatureController ();
			}
		}

		public FeatureController this [FeatureType type] {
			get { return m_features [(int)type]; }
		}
	}

	static internal class FeatureTypeExtensions
	{
		static readonly FeatureType[] s_dontAutoLocks = new []{
			FeatureType.COMMIT_PLOT,
			FeatureType.LIMIT_PLOT_AROUND_ROAD,
			FeatureType.LIMIT_PLOT_AROUND_HOUSE,
			FeatureType.LIMIT_PLOT_AROUND_RESOURCES,
			FeatureType.LIMIT_PLOT_CUSTOM,
			FeatureType.LIFTUP_ANIMATED_BUTTONS,
			FeatureType.AUTO_FOCUS_PLACABLE_POSITION,
			FeatureType.SHOW_QUEST_CLEAR,
			FeatureType.BUY_FREE,
			FeatureType.ACTIVE_SKILL,
			FeatureType.OPEN_GACHA,
			FeatureType.USE_GOLD,
			FeatureType.HIDE_PLOT_BUTTON,
			FeatureType.CREATE_MOB,
			FeatureType.SCHEDULE_OPEN_BUILDING_STORAGE,
		};

		static public bool ShouldLockAutomatically (this FeatureType type)
		{
			// Returns true for any type not in s_dontAutoLocks, so a new FeatureType locks
			// automatically unless it is added to that array.
			return System.Array.IndexOf (s_dontAutoLocks, type) == -1;
		}
	}

	public class FeatureController : Locker
	{
		public FeatureController ()
		{
		}

		public bool isAvailable {
			get { return !isLocked; }
		}

		public static implicit operator bool (FeatureController controller)
		{
			return controller.isAvailable;
		}
	}
}
