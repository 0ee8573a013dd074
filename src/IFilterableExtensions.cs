/*
 * Extension methods over IFilterable that forward to its filter object to set, remove or clear a
 * FilterLevel and to read the current level or permission. The Try variants and Filterable pass
 * over any object whose runtime type carries DontFilterAttribute, so such types are left
 * unfiltered.
 */
using System;
using System.Collections.Generic;
using System.Linq;
namespace President
{
	internal static class IFilterableExtensions
	{
		//============================================
		// フィルター API
		//============================================

		private static Logger logger = new Logger ("president.iFilter_Extention");

		public static Filter SetFilter(this IFilterable filterable,FilterLevel filter, string label = "default"){
			return filterable.filter.SetFilter (filter);
		}

		public static Filter RemoveFilter(this IFilterable filterable,FilterLevel filter, string label = "default"){
			return filterable.filter.RemoveFilter(filter);
		}

		public static void ClearFilter(this IFilterable filterable, string label = "default"){
			filterable.filter.Clear ();
		}
		

		/// <summary>
		/// Returns whether the filter was applied; false means GetAttribute found
		/// DontFilterAttribute on the type and nothing changed.
		/// </summary>
		public static bool TrySetFilter(this IFilterable filterable, FilterLevel filter, string label = "defalut"){
			if (filterable.GetType ().GetAttribute<DontFilterAttribute> () == null) {
				SetFilter (filterable, filter, label);	
				return true;
			}

			return false;
		}


		public static bool TryRemoveFilter(this IFilterable filterable, FilterLevel filter, string label = "defalut"){
			if (filterable.GetType ().GetAttribute<DontFilterAttribute> () == null) {
				RemoveFilter (filterable, filter, label);
				return true;
			}

			return false;
		}

		public static FilterLevel GetFilterLevel(this IFilterable filterable){
			return filterable.filter.isLevel;
		}

		/// <summary>
		/// Any level other than FREE counts as filtering.
		/// </summary>
		public static bool isFiltering(this IFilterable filterable){
			return filterable.filter.isLevel != FilterLevel.FREE;
		}
	
        /// <summary>
        /// Delegates to PermissionLevel; with no argument it checks against FREE.
        /// </summary>
        public static bool IsPermission(this IFilterable filterable,FilterLevel checkLevel = FilterLevel.FREE){
            return filterable.filter.PermissionLevel(checkLevel) ;
        }


		public static IEnumerable<T> Filterable<T> (this IEnumerable<T> filterables) where T : IFilterable
		{
			return filterables.Where (x => x.GetType ().GetAttribute<DontFilterAttribute>() ==null);
		}
	}

	/// <summary>
	/// Marker with no members; only its presence on a class is checked.
	/// </summary>
	public class DontFilterAttribute : Attribute{}



}
