/*
 * Picks one element at random from items that carry a rate, in three different ways. Each way
 * returns null when nothing is picked.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace President.Models
{
  internal static class IHasRateExtensions
  {
    private static System.Random staticRandom = new System.Random();
    private static System.Random staticRandom2 = new System.Random();

    /// <summary>
    /// Only positive rates count, and the breakpoints are running sums. With expandCap the random
    /// range is at least 1, so rates 0.2 and 0.3 give breakpoints 0.2 and 0.5, and a draw in [0, 1)
    /// returns null half the time. Rates summing above 1 are picked in proportion to their size.
    /// </summary>
    public static T ChooseByRates<T>(this IEnumerable<T> rates, bool expandCap = true) where T : class, IHasRate {
      List<T> items = new List<T>();
      List<float> breakPoints = new List<float>();
      float sum = 0;
      foreach (T rate in rates) {
        if (rate.rate > 0) {
          sum += rate.rate;
          items.Add(rate);
          breakPoints.Add(sum);
        }
      }
      if (breakPoints.Count == 0) {
        return null;
      }

      float max = expandCap ? Mathf.Max(1, sum) : sum;
      float r = (float)staticRandom.NextDouble() * max;

      for (int i = 0; i < breakPoints.Count; i++) {
        if (r < breakPoints[i]) {
          return items[i];
        }
      }
      return null;
    }

    /// <summary>
    /// Rolls once per element in order and returns the first whose rate beats its roll, so earlier
    /// elements get the first chance.
    /// </summary>
    public static T ChooseByEveryRate<T>(this IEnumerable<T> rates) where T : class, IHasRate {
      foreach (T rate in rates) {
        if (rate.rate > staticRandom.NextDouble()) {
          return rate;
        }
      }
      return null;
    }

    /// <summary>
    /// Draws r in [0, sum) and subtracts each weight in turn, returning the item where r drops
    /// below zero. Weights 1 and 3 pick the second item three times in four.
    /// </summary>
    public static T ChooseByWeights<T>(this IEnumerable<T> rates) where T : class, IHasRate {
      List<T> items = new List<T>();
      float sum = 0;
      foreach (T rate in rates) {
        sum += rate.rate;
        items.Add(rate);
      }
      if (items.Count == 0) {
        return null;
      }

      float max = sum;
      float r = (float)staticRandom2.NextDouble() * max;

      foreach (T item in items) {
        r -= item.rate;
        if (r < 0) {
          return item;
        }
      }
      return null;
    }
  }
}
