/*
 * Keeps a list of active FilterLevel entries whose highest value, never below FREE, is the
 * effective level. SetFilter and RemoveFilter raise OnStateChanged only when that effective level
 * changes, and PermissionLevel compares a requested level against it.
 */
using System;
using System.Collections.Generic;

namespace President
{
	public class Filter
	{
		private List<FilterLevel> settingFilter = new List<FilterLevel> ();

		private Action stateChanged;
		public event Action OnStateChanged {
			add { stateChanged += value; }
			remove { stateChanged -= value; }
		}

		/// <summary>
		/// Begins at FREE, so with no entries, or only entries ordered below FREE, the result is
		/// FREE; otherwise it is the greatest entry.
		/// </summary>
		public FilterLevel isLevel {
			get {
				FilterLevel level = FilterLevel.FREE;
				foreach (FilterLevel iLevel in this.settingFilter) {
					level = level <= iLevel ? iLevel : level;
				}
				return level;
			}
		}

		public Filter ()
		{
			stateChanged = delegate {};
		}
		
		public Filter (Action handler)
		{
			stateChanged = delegate {};
			stateChanged += handler;
		}

		public Filter SetFilter (FilterLevel filter)
		{
			var beforeLevel = this.isLevel;

			settingFilter.Add (filter);

			if (this.isLevel != beforeLevel)
				stateChanged ();

			return this;
		}
		public Filter RemoveFilter (FilterLevel filter)
		{
			var beforeLevel = this.isLevel;

			// Duplicates are allowed, so Remove drops one copy and the level stays while another
			// remains.
			if (!settingFilter.Contains (filter))
				throw new InvalidOperationException ();
			settingFilter.Remove (filter);

			if (beforeLevel != isLevel)
				stateChanged ();

			return this;
		}

		public bool PermissionLevel (FilterLevel filter = FilterLevel.FREE)
		{
			return isLevel <= filter;
		}

		/// <summary>
		/// Does not raise OnStateChanged even when the effective level drops.
		/// </summary>
		public void Clear ()
		{
			settingFilter.Clear ();
		}
	}
}
