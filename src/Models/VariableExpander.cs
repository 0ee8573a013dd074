/*
 * Expands placeholders in a format string by handing it to ExpandableString, which asks the
 * expander to resolve each Key through ConvertKey. The base class returns null for every key. The
 * current-user expander reads the name, population, electricity, water or new-mission text from
 * the grid's current user. The combined expander asks its list in order.
 */
using System.Collections.Generic;
using President.Grid;

namespace President.Models
{
	public abstract class VariableExpander
	{
		public enum Key
		{
			NAME,
			PEOPLE,
			ELECTRICITY,
			WATER,
			NEW_MISSION_LIST,
		}

		/// <summary>
		/// Shared instance that reads the current user when each key is converted, not when it is
		/// created.
		/// </summary>
		public static readonly VariableExpander defaultExpander = new CurrentUserVariableExpander();

		public virtual string ConvertKey(Key key)
		{
			return null;
		}

		public string Expand(string format)
		{
			var expandableString = new ExpandableString(format);
			return expandableString.GetString(this);
		}
	}

	public class CurrentUserVariableExpander : VariableExpander
	{
		//## Private properties section
		protected UserModel currentUser { get { return GridFacade.Instance.currentUser; } }

		//## Functions
		public override string ConvertKey(Key key)
		{
			switch (key)
			{
			case Key.NAME:                return currentUser.name;
			case Key.PEOPLE:              return currentUser.population.currentPeople.ToString();
			case Key.ELECTRICITY:         return currentUser.electricity.current.ToString();
			case Key.WATER:               return currentUser.water.current.ToString();
			case Key.NEW_MISSION_LIST:    return currentUser.missions.NewMissionListText();
			default:
				return null;
			}
		}
	}

	public class CombinedVariableExpander : VariableExpander
	{
		//## Private properties
		List<VariableExpander> m_expanders = new List<VariableExpander>();

		//## Functions
		public override string ConvertKey(Key key)
		{
			// Earlier expanders take priority; the first non-null answer wins, and an empty list
			// yields null for every key.
			foreach (var expander in m_expanders)
			{
				string str = expander.ConvertKey(key);
				if (str != null)
					return str;
			}
			return null;
		}
	}
}
