/*
 * A first-in, first-out queue on a LinkedList. Dequeue on an empty queue throws from RemoveFirst,
 * and Peek dereferences a null First.
 */
using System.Collections.Generic;

namespace President
{
    public class BetterQueue<T> : LinkedList<T>
    {
        public BetterQueue()
        {
        }

        public void Enqueue(T item)
        {
            AddLast(item);
        }

        public T Dequeue()
        {
            var first = this.First;
            RemoveFirst();
            return first.Value;
        }

        public T Peek()
        {
            return this.First.Value;
        }
    }
}
