/*
 * Adds an in-place filter to Queue<T> that removes every item the predicate matches and keeps the
 * rest in their order.
 */
using System;
using System.Collections.Generic;

namespace President
{
    static class QueueExtensions
    {
        public static void Filter<T>(this Queue<T> queue, Func<T, bool> func)
        {
            if (queue.Count == 0)
            {
                return;
            }

            // Rotates the original count exactly once; for example, [1,2,3] with an is-even test
            // leaves [1,3].
            var length = queue.Count;
            for (var i = 0; i < length; i++)
            {
                var item = queue.Dequeue();
                if (!func(item))
                {
                    queue.Enqueue(item);
                }
            }
        }
    }
}
