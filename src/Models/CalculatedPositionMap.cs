/*
 * Keeps a fixed 100 by 100 grid of float totals that objects of type T add into and remove from.
 * Mark asks the calculator for a value and the base class's retriever for an area, then adds the
 * value to every grid cell that area covers; Unmark subtracts it the same way. Sum, Average, Max,
 * Min and Aggregate then read the accumulated totals over any area, ignoring positions off the
 * grid.
 */
using System.Collections;
using System.Collections.Generic;
using System;

namespace President.Models
{
    public class CalculatedPositionMap<T> : PositionMapBase<T>
    {
        const int SIZE = 100;
        Func<T, int> m_calculator;
        /// <summary>
        /// Indexed [x, y]; each cell holds the running total of values marked over it, starting at
        /// zero.
        /// </summary>
        float[,] m_dic = new float[SIZE, SIZE];

        public CalculatedPositionMap(Func<T, int> calculator, Func<T, IArea> retriever) : base(retriever)
        {
            m_calculator = calculator;
        }
        /// <summary>
        /// Casts truncate toward zero, so 99.7 maps to cell 99 and -0.5 to cell 0, which counts as
        /// inside.
        /// </summary>
        bool Inside(float x, float y)
        {
            return Inside((int)x, (int)y);
        }
        bool Inside(int x, int y)
        {
            return 0 <= x && 0 <= y && x < SIZE && y < SIZE;
        }
        public override void Mark(T obj)
        {
            var val = m_calculator(obj);
            foreach (var pos in retriever(obj))
            {
                if (Inside(pos.x, pos.y))
                {
                    m_dic[(int)pos.x, (int)pos.y] += val;
                }
            }
        }

        /// <summary>
        /// Reverses Mark only if the calculator and retriever give the same value and area as when
        /// the object was marked.
        /// </summary>
        public override void Unmark(T obj)
        {
            var val = m_calculator(obj);
            foreach (var pos in retriever(obj))
            {
                if (Inside(pos.x, pos.y))
                {
                    m_dic[(int)pos.x, (int)pos.y] -= val;
                }
            }
        }

        /// <summary>
        /// Yields every one of the 10000 cells, marked or not, as whole-number vectors.
        /// </summary>
        public override IEnumerable<UnityEngine.Vector2> GetPositions()
        {
            for (int x = 0; x < SIZE; x++)
            {
                for (int y = 0; y < SIZE; y++)
                {
                    yield return new UnityEngine.Vector2(x, y);
                }
            }
        }

        public float Sum(IArea area)
        {
            float sum = 0;
            foreach (var pos in area)
            {
                if (Inside(pos.x, pos.y))
                {
                    sum += m_dic[(int)pos.x, (int)pos.y];
                }
            }
            return sum;
        }

        public float Average(IArea area, float outsideValue = 0)
        {
            float sum = 0;
            int count = 0;
            foreach (var pos in area)
            {
                // Off-grid positions count toward the divisor and add outsideValue; an empty area
                // divides zero by zero and yields NaN.
                count++;
                if (Inside(pos.x, pos.y))
                {
                    sum += m_dic[(int)pos.x, (int)pos.y];
                }
                else
                {
                    sum += outsideValue;
                }
            }
            return sum / count;
        }

        public float Max(IArea area)
        {
            // Returned unchanged when no position lies on the grid; Min likewise returns 10000000
            // in that case.
            float max = -10000000f;
            foreach (var pos in area)
            {
                if (Inside(pos.x, pos.y))
                {
                    var v = m_dic[(int)pos.x, (int)pos.y];
                    if (v > max)
                    {
                        max = v;
                    }
                }
            }
            return max;
        }

        public float Min(IArea area)
        {
            float min = 10000000f;
            foreach (var pos in area)
            {
                if (Inside(pos.x, pos.y))
                {
                    var v = m_dic[(int)pos.x, (int)pos.y];
                    if (v < min)
                    {
                        min = v;
                    }
                }
            }
            return min;
        }

        public void Aggregate(IArea area, Action<float> callback)
        {
            foreach (var pos in area)
            {
                if (Inside(pos.x, pos.y))
                {
                    callback(m_dic[(int)pos.x, (int)pos.y]);
                }
            }
        }
    }
}
