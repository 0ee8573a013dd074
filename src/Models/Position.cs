using UnityEngine;

namespace President.Models
{
    /// <summary>
    /// A cell of the grid, or a whole number of cells as a size or offset.
    /// </summary>
    public struct Position
    {
        public int x;
        public int y;

        public Position(int x, int y)
        {
            this.x = x;
            this.y = y;
        }

        public static Position operator -(Position a, Position b)
        {
            return new Position(a.x - b.x, a.y - b.y);
        }

        public static implicit operator Vector2(Position p)
        {
            return new Vector2(p.x, p.y);
        }
    }
}
