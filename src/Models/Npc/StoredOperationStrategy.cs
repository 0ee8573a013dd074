/*
 * Drains the shared operation queue, discarding invalid operations and executing the first valid
 * one. A weight of 10 while anything is queued outranks the strategies weighted 1.
 */
using System;
using System.Linq;
using UnityEngine;


namespace President.Models.Npc
{
    [SubClass(StrategyType.STORED_OPERATION)]
    public class StoredOperationStrategy : Strategy
    {
        public override float GetWeight()
        {
            return context.operations.Count <= 0 ? 0 : 10;
        }

        public override Strategy.NpcAction TakeImpl()
        {
            while (context.operations.Count > 0) {
                var op = context.operations.Dequeue();
                if (op.IsValid(context)) return op.Execute(context);
            }

            return Strategy.Nothing;
        }
    }
}
