/*
 * Stores one object per integer grid cell in a fixed 100 by 100 array. World positions are mapped
 * to cells by truncating to int and adding 25 on each axis. Mark and Unmark write an object, or
 * default(T), into every cell of a given area or of the area the base class's retriever returns.
 * Reads outside the array return default(T), and writes there are ignored. The Contains overloads
 * report whether a cell is occupied, optionally ignoring listed objects. After Dispose the array
 * is null.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace President.Models
{
    public class PositionMap<T> : PositionMapBase<T>, IDisposable
    {
        private const int SIZE = 100;
        private const int X_OFFSET = 25;
        private const int Y_OFFSET = 25;

        private T[,] m_dic;

        public PositionMap(Func<T, IArea> retriever = null)
            : base(retriever)
        {
            m_dic = new T[SIZE, SIZE];
        }

        public void Dispose()
        {
            m_dic = null;
        }

        private bool Inside(int x, int y)
        {
            return (0 <= x && 0 <= y && x < SIZE && y < SIZE);
        }

        private void GetIntPosition(Vector2 p, out int x, out int y)
        {
            // Example: (3.7, -2.4) becomes x = 3 + 25 = 28 and y = -2 + 25 = 23. The cast
            // truncates toward zero, so -0.9 and 0.5 both land in cell 25.
            x = (int)p.x + X_OFFSET;
            y = (int)p.y + Y_OFFSET;
        }

        protected T Retrieve(Vector2 pos)
        {
            int x, y;
            GetIntPosition(pos, out x, out y);
            return Retrieve(x, y);
        }

        protected T Retrieve(int x, int y)
        {
            if (Inside(x, y))
            {
                return m_dic[x, y];
            }
            return default(T);
        }

        protected void Set(Vector2 pos, T obj)
        {
            int x, y;
            GetIntPosition(pos, out x, out y);
            Set(x, y, obj);
        }

        protected void Set(int x, int y, T obj)
        {
            if (Inside(x, y))
            {
                m_dic[x, y] = obj;
            }
        }

        public void Clear()
        {
        }

        public override void Mark(T obj)
        {
            // A null argument matches only the nullable RectArea overload, so the area comes from
            // the retriever.
            Mark(obj, null);
        }

        public void Mark(T obj, Vector2 pos)
        {
            Set(pos, obj);
        }

        public void Mark(T obj, RectArea? area)
        {
            IArea area1 = area ?? retriever(obj);
            foreach (var pos in area1)
            {
                Set(pos, obj);
            }
        }

        public override void Unmark(T obj)
        {
            Unmark(obj, null);
        }

        public void Unmark(T obj, RectArea? area)
        {
            IArea area1 = area ?? retriever(obj);
            foreach (var pos in area1)
            {
                // Every cell in the area is reset to default, whatever object currently occupies
                // it.
                Set(pos, default(T));
            }
        }

        public bool Contains(Vector2 pos)
        {
            int x, y;
            GetIntPosition(pos, out x, out y);
            return Inside(x, y) && Retrieve(x, y) != null;
        }

        /// <summary>
        /// This one set is reused and cleared on each call, so each call's exclusions replace the
        /// previous call's.
        /// </summary>
        HashSet<T> m_excepts = new HashSet<T>();

        public bool Contains(Vector2 pos, IEnumerable<T> excepts)
        {
            m_excepts.Clear();
            m_excepts.AddRange(excepts);
            return _Contains(pos, m_excepts);
        }

        public bool Contains(Vector2 pos, T except)
        {
            m_excepts.Clear();
            m_excepts.Add(except);
            return _Contains(pos, m_excepts);
        }

        private bool _Contains(Vector2 pos, HashSet<T> excepts)
        {
            int x, y;
            GetIntPosition(pos, out x, out y);

            if (!Inside(x, y))
            {
                return false;
            }

            var obj = Retrieve(x, y);
            return obj != null && !excepts.Contains(obj);
        }

        public bool TryGetValue(Vector2 pos, out T ret)
        {
            var val = Retrieve(pos);

            if (val == null)
            {
                ret = default(T);
                return false;
            }
            else
            {
                ret = val;
                return true;
            }
        }

        public T Get(Vector2 pos)
        {
            var val = Retrieve(pos);

            if (val == null)
            {
                return default(T);
            }
            else
            {
                return val;
            }
        }

        public T GetFast(Vector2 pos)
        {
            // Get and TryGetValue also read through Retrieve; this version simply returns its
            // result without the extra branch.
            return Retrieve(pos);
        }

        public override IEnumerable<Vector2> GetPositions()
        {
            // Scans world coordinates 0 to 49 on each axis, which are array cells 25 to 74. Cells
            // for negative world coordinates are never visited.
            for (int x = 0; x < SIZE / 2; ++x)
            {
                for (int y = 0; y < SIZE / 2; ++y)
                {
                    if (Retrieve(new Vector2(x, y)) != null)
                    {
                        yield return new Vector2(x, y);
                    }
                }
            }
        }

        public IEnumerable<Vector2> GetEmptyPositions()
        {
            for (int x = 0; x < SIZE / 2; ++x)
            {
                for (int y = 0; y < SIZE / 2; ++y)
                {
                    if (Retrieve(new Vector2(x, y)) == null)
                    {
                        yield return new Vector2(x, y);
                    }
                }
            }
        }
    }
}
