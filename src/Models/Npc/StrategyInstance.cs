/*
 * Pairs a strategy with the rate read from it once, at construction, through IHasRate.
 */
using UnityEngine;


namespace President.Models.Npc
{
    public class StrategyInstance : IHasRate
    {
        public Strategy strategy;

        public StrategyInstance(Strategy st)
        {
            strategy = st;
            rate = ((IHasRate)st).rate;
        }
        public float rate { get; private set; }

    }
}
