/*
 * Represents a plus-shaped set of grid cells: four arms stick out from the sides of a central
 * width-by-height block, and the block itself is left out. The arms on the smaller-y and larger-y
 * sides are width cells wide and lengthY long, and the arms on the smaller-x and larger-x sides
 * are height cells tall and lengthX long. Because connected is false, Split separates it by
 * four-neighbour flood fill. The arms touch each other only diagonally, so when all four arms have
 * cells the result is four pieces.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
namespace President.Models
{
    /// <summary>
    /// 十時の領域を表す
    /// IEnumerableを実装しているので、forで領域のすべてを列挙できる
    /// </summary>
    public class CrossArea : IEnumerable, IEnumerable<Vector2>, IArea
    {
        public CrossArea(int x, int y, int width, int height, int lengthX, int lengthY)
        {
            this.x = x;
            this.y = y;
            this.width = width;
            this.height = height;
            this.lengthX = lengthX;
            this.lengthY = lengthY;
        }
        /// <summary>
        /// Yields the smaller-y arm first, walking outward from the block, then the larger-y,
        /// smaller-x and larger-x arms. For x 0, y 0, width 1, height 1 and both lengths 1, that is
        /// (0,-1), (0,1), (-1,0), (1,0).
        /// </summary>
        IEnumerator<Vector2> IEnumerable<Vector2>.GetEnumerator()
        {
            for (int px = x; px < x + width; px++)
                for (int py = y - 1; py >= y - lengthY; py--)
                    yield return new Vector2(px, py);
            for (int px = x; px < x + width; px++)
                for (int py = y + height; py < y + height + lengthY; py++)
                    yield return new Vector2(px, py);
            for (int py = y; py < y + height; py++)
                for (int px = x - 1; px >= x - lengthX; px--)
                    yield return new Vector2(px, py);
            for (int py = y; py < y + height; py++)
                for (int px = x + width; px < x + width + lengthX; px++)
                    yield return new Vector2(px, py);
        }
        IEnumerator IEnumerable.GetEnumerator()
        {
            return ((IEnumerable<Vector2>)this).GetEnumerator();
        }

        public bool connected
        {
            get { return false; }
        }

        public int x
        {
            get;
            private set;
        }
        public int y
        {
            get;
            private set;
        }
        public int width
        {
            get;
            private set;
        }
        public int height
        {
            get;
            private set;
        }
        public int lengthX
        {
            get;
            private set;
        }
        public int lengthY
        {
            get;
            private set;
        }
        /// <summary>
        /// Matches the enumerated cell count; for example, with width and height both 1, lengthX
        /// 2 and lengthY 3 give 10.
        /// </summary>
        public int Count
        {
            get
            {
                return lengthX * height * 2 + lengthY * width * 2;
            }
        }

        /// <summary>
        /// 指定座標が領域内にあるか判定する
        /// </summary>
        /// <param name="pos">位置</param>
        /// <returns>領域内に含まれているときtrue</returns>
        public bool Contains(Vector2 pos)
        {
            // Scans every enumerated cell, so each call costs about Count comparisons.
            return this.Where(x => x == pos).Any();
        }
    }
}
