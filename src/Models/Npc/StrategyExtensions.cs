/*
 * Fluent helpers that call SetWeight or SetMinimumDuration on a strategy, then return that same
 * instance, so chained calls stay typed as the subclass.
 */
namespace President.Models.Npc
{
    public static class StrategyExtensions
    {
        /// <summary>
        /// The generic T, rather than Strategy, lets callers keep calling subclass members after
        /// this call.
        /// </summary>
        public static T WeightedStrategy<T>(this T self, float weight) where T : Strategy
        {
            self.SetWeight(weight);
            return self;
        }
        
        public static T DurationStrategy<T>(this T self, float duration) where T : Strategy
        {
            self.SetMinimumDuration(duration);
            return self;
        }
    }
}
