/*
 * Sorts items by the comparison and gives them competition ranks. Ties share the earlier rank and
 * the next distinct item takes its position number, so scores 9, 7, 7, 5 get ranks 1, 2, 2, 4.
 */
using System;
using System.Linq;
using System.Collections.Generic;

namespace President.Models
{
  internal static class IHasRankExtensions
  {
    public static T[] GetRanked<T>(this IEnumerable<T> rankables, Comparison<T> comparer) where T : class, IHasRank {
      T[] sorted = rankables.ToArray().Sorted(comparer).ToArray();
      T before = null;
      for (int i = 0, cnt = sorted.Length; i < cnt; i++) {
        if (before != null && comparer(before, sorted[i]) == 0) {
          sorted[i].rank = sorted[i - 1].rank;
        } else {
          sorted[i].rank = i + 1;
        }
        before = sorted[i];
      }
      return sorted;
    }
  }
}
