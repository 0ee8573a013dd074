/*
 * Treats one grid cell as a mob path node. It converts the cell to a world position, compares
 * cells, and yields the four orthogonal neighbour cells without checking whether they can be
 * entered.
 */
using UnityEngine;
using System.Collections.Generic;

namespace President.Grid
{
    public class GridPath : IMobPath
    {
        private Vector3 m_grid;

        public GridPath()
        {
        }

        /// <summary>
        /// Only x and y are set and z stays 0. This matters because Equals compares all three
        /// components with Unity's approximate Vector3 equality.
        /// </summary>
        public GridPath(float x, float y)
        {
            m_grid.x = x;
            m_grid.y = y;
        }

        public Vector3 grid
        {
            get { return m_grid; }
        }

        public void Initialize(Vector3 grid)
        {
            m_grid = grid;
        }

        public bool Equals(IMobPath p)
        {
            var gp = p as GridPath;

            if (gp == null)
                return false;

            return m_grid == gp.m_grid;
        }

        public Vector3 GetPosition()
        {
            return GridFacade.GridToWorld(m_grid);
        }

        public void SetOffset(Vector3 offset) { }

        /// <summary>
        /// The checks run in the order x &gt; 0, y &gt; 0, x &lt; 0, so a diagonal difference is
        /// resolved by x. For this (3,2) against (2,5), x is 1 and the result is 0. Equal cells
        /// fall through to 270.
        /// </summary>
        public float GetAngle(IMobPath p)
        {
            var gp = p as GridPath;

            if (gp == null)
                return 0f;

            var x = m_grid.x - gp.m_grid.x;
            var y = m_grid.y - gp.m_grid.y;

            if (x > 0f)
                return 0f;
            if (y > 0f)
                return 90f;
            if (x < 0f)
                return 180f;
            return 270f;
        }

        public IEnumerable<IMobPath> GetAllPath(Vector3 grid)
        {
            yield return new GridPath(grid.x, grid.y);
        }

        public virtual IEnumerable<IMobPath> NearPath()
        {
            yield return new GridPath(m_grid.x + 1, m_grid.y);
            yield return new GridPath(m_grid.x - 1, m_grid.y);
            yield return new GridPath(m_grid.x, m_grid.y + 1);
            yield return new GridPath(m_grid.x, m_grid.y - 1);
        }
    }
}
