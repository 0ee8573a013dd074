/*
 * Represents an axis-aligned block of grid cells by its smallest corner and its size, stored as
 * ints. maxX and maxY are the last cells inside, so FromMinMax and ToMinMax convert between size
 * and inclusive bounds, and And, Combine and the expand methods build new blocks from these.
 * Helpers produce the neighbour ring, border cells and random placements. The serializer hooks
 * write a four-int list and read either that list or a keyed dictionary. Since connected is true,
 * Split returns a block whole.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
namespace President.Models
{
    /// <summary>
    /// 四角の領域を表す
    /// IEnumerableを実装しているので、forで領域のすべてを列挙できる
    /// </summary>
    public struct RectArea : IEnumerable, IEnumerable<Vector2>, IObjSerializable, IObjDeserializable, IArea
    {
        public RectArea(int x, int y, int width, int height)
        {
            this.x = x;
            this.y = y;
            this.width = width;
            this.height = height;
        }
        public RectArea(Vector2 pos, Vector2 size)
        {
            // Each component is rounded to the nearest int, so pos (1.6, 2.2) gives x 2 and y 2.
            x = Mathf.RoundToInt(pos.x);
            y = Mathf.RoundToInt(pos.y);
            width = Mathf.RoundToInt(size.x);
            height = Mathf.RoundToInt(size.y);
        }

        /// <summary>
        /// Sentinel that marks a storage slot rather than a place on the grid. IsStorage compares
        /// against it, and Empty is a different value, though both hold no cells.
        /// </summary>
        public static readonly RectArea Storage = new RectArea(-1, -1, 0, 0);
        public static readonly RectArea Empty = new RectArea(0, 0, 0, 0);
        IEnumerator<Vector2> IEnumerable<Vector2>.GetEnumerator()
        {
            // Goes column by column: all y for the first x, then the next x. A 2 by 2 block at
            // (0,0) yields (0,0), (0,1), (1,0), (1,1).
            for (int px = x; px < x + width; px++)
                for (int py = y; py < y + height; py++)
                    yield return new Vector2(px, py);
        }
        IEnumerator IEnumerable.GetEnumerator()
        {
            return ((IEnumerable<Vector2>)this).GetEnumerator();
        }

        static DicKey __x = new DicKey("x");
        static DicKey __y = new DicKey("y");
        static DicKey __width = new DicKey("width");
        static DicKey __height = new DicKey("height");
        object IObjSerializable.Serialize(SerializationContext ctx)
        {
            // Written as a list in the order x, y, width, height, which the list branch of
            // Deserialize reads back by index.
            var list = new List<object>();
            list.Add(x);
            list.Add(y);
            list.Add(width);
            list.Add(height);
            return ObjSerializer.Serialize(list, ctx);
        }
        void IObjDeserializable.Deserialize(SerializationContext ctx, IDeserializationRoot o)
        {
            // Since this is a struct, the fields are set on the instance the method is called on;
            // through an IObjDeserializable reference, that is the boxed copy. A node that is
            // neither a dictionary nor a list leaves the fields unchanged.
            if (o.isDictionary)
            {
                var p = o;
                // Each key is pushed to reach its child node and popped before the next, so all
                // four reads start from the same level.
                x = ObjSerializer.Deserialize<int>(p.Push(__x), ctx);
                p.Pop();
                y = ObjSerializer.Deserialize<int>(p.Push(__y), ctx);
                p.Pop();
                width = ObjSerializer.Deserialize<int>(p.Push(__width), ctx);
                p.Pop();
                height = ObjSerializer.Deserialize<int>(p.Push(__height), ctx);
                p.Pop();
            }
            else if (o.isList)
            {
                var x = ObjSerializer.Deserialize<List<int>>(o, ctx);
                this.x = x[0];
                this.y = x[1];
                this.width = x[2];
                this.height = x[3];
            }
        }

        public bool connected
        {
            get { return true; }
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

        /// <summary>
        /// x軸の最大値を返す
        /// </summary>
        public int maxX
        {
            // Inclusive last column: x 2 with width 3 gives 4.
            get { return x + width - 1; }
        }
        /// <summary>
        /// y軸の最大値を返す
        /// </summary>
        public int maxY
        {
            get { return y + height - 1; }
        }

        public Vector2 pos
        {
            get { return new Vector2(x, y); }
        }
        public int Count
        {
            get
            {
                return width * height;
            }
        }

        /// <summary>
        /// 最小と最大を指定して生成する
        /// </summary>
        /// <returns></returns>
        public static RectArea FromMinMax(int minX, int minY, int maxX, int maxY)
        {
            // Bounds are inclusive, so (1, 1, 3, 2) gives width 3 and height 2; ToMinMax returns
            // the same four numbers.
            return new RectArea(minX, minY, maxX - minX + 1, maxY - minY + 1);
        }

        /// <summary>
        /// 最小値と最大値を返す
        /// </summary>
        /// <returns></returns>
        public int[] ToMinMax()
        {
            return new[] { x, y, x + width - 1, y + height - 1 };
        }

        /// <summary>
        /// 指定した領域との積集合を返す
        /// </summary>
        /// <param name="area">積集合が必要な領域</param>
        /// <returns>積集合</returns>
        public RectArea And(RectArea area)
        {
            // Overlapping blocks give their shared cells: (0,0,4,4) and (2,1,4,4) give rect(2, 1,
            // 2, 3). Blocks with no common cell give Empty.
            if (IsConnected(area))
                return FromMinMax(
                     Mathf.Max(x, area.x),
                     Mathf.Max(y, area.y),
                     Mathf.Min(maxX, area.maxX),
                     Mathf.Min(maxY, area.maxY)
                );
            return RectArea.Empty;
        }

        public bool Equals(RectArea other)
        {
            return x == other.x && y == other.y && width == other.width && height == other.height;
        }

        public bool IsConnected(RectArea rect)
        {
            // True only when the blocks share at least one cell. Blocks that merely touch, such as
            // columns 0 to 1 and 2 to 3, are not connected.
            return x < rect.maxX + 1 && rect.x < maxX + 1 &&
                    y < rect.maxY + 1 && rect.y < maxY + 1;
        }

        public RectArea GetExpandedArea(Direction dir, int expand = 1)
        {
            switch (dir)
            {
                // UL grows toward smaller y, UR toward larger x, BL toward smaller x and BR toward
                // larger y, each by expand cells. (2,2,3,3) with UL gives (2,1,3,4). Any other
                // direction throws.
                case Direction.UL:
                    return new RectArea(x, y - expand, width, height + expand);
                case Direction.UR:
                    return new RectArea(x, y, width + expand, height);
                case Direction.BL:
                    return new RectArea(x - expand, y, width + expand, height);
                case Direction.BR:
                    return new RectArea(x, y, width, height + expand);
                default:
                    throw new System.InvalidOperationException("invalid dir");
            }
        }


        public RectArea GetExpandedArea(int expand)
        {
            // Grows every side by expand, so (2,2,3,3) with 1 gives (1,1,5,5). A negative value
            // shrinks the block.
            return new RectArea(x - expand, y - expand, width + expand * 2, height + expand * 2);
        }

        public RectArea GetExpandedArea(int expandX, int expandY)
        {
            return new RectArea(x - expandX, y - expandY, width + expandX * 2, height + expandY * 2);
        }

        public RectArea GetExpandedArea(Vector2 expand)
        {
            // The cast truncates the components instead of rounding them like the Vector2
            // constructor does, so (1.9, 0.5) expands x by 1 and y by 0.
            return GetExpandedArea((int)expand.x, (int)expand.y);
        }

        /// <summary>
        /// 自分自身を含まない、1マス外の領域をFreeAreaとして取得する
        /// </summary>
        /// <returns></returns>
        public FreeArea GetNeighborings()
        {
            return new FreeArea(GetNeighboringPositions());
        }

        /// <summary>
        /// 自分自身を含む、1マス外の領域をFreeAreaとして取得する
        /// </summary>
        /// <returns></returns>
        public FreeArea GetNeighboringsAndSelf()
        {
            var result = new FreeArea(GetNeighboringPositions());
            // Adds this block's own cells; the FreeArea set keeps each position once.
            result.Append(this);
            return result;
        }

        /// <summary>
        /// このRectAreaが保管領域として生成された領域ならtrueを返す
        /// </summary>
        /// <returns>保管領域ならtrue</returns>
        public bool IsStorage()
        {
            // Compares every field with Storage, so Empty or any other zero-size block elsewhere
            // is not a storage area.
            return x == RectArea.Storage.x && y == RectArea.Storage.y && width == RectArea.Storage.width && height == RectArea.Storage.height;
        }

        public void EachNeighboringPositions(System.Action<Vector2> action)
        {
            // Visits the same side neighbours as GetNeighboringPositions, in the same order,
            // through a callback.
            for (int px = x; px < x + width; px++)
            {
                action(new Vector2(px, y - 1));
                action(new Vector2(px, y + height));
            }
            for (int py = y; py < y + height; py++)
            {
                action(new Vector2(x - 1, py));
                action(new Vector2(x + width, py));
            }
        }

        /// <summary>
        /// 対角上の隣接位置のUnityEngine.Vector2を1つ1つ返す。
        /// </summary>
        /// <returns></returns>
        public IEnumerable<Vector2> GetNearPositions()
        {
            // Unlike GetNeighboringPositions, the rows on the smaller-y and larger-y sides run one
            // cell past each end, so corners are included: a 1 by 1 block gives all eight
            // surrounding cells.
            for (int px = x - 1; px < x + width + 1; px++)
            {
                yield return new Vector2(px, y - 1);
                yield return new Vector2(px, y + height);
            }
            for (int py = y; py < y + height; py++)
            {
                yield return new Vector2(x - 1, py);
                yield return new Vector2(x + width, py);
            }
        }

        /// <summary>
        /// 隣接位置のUnityEngine.Vector2を1つ1つ返す
        /// </summary>
        /// <returns>位置</returns>
        public IEnumerable<Vector2> GetNeighboringPositions()
        {
            // Gives only the cells that share a side with the block, corners excluded: a 1 by 1
            // block gives four positions, and a w by h block gives 2w + 2h.
            for (int px = x; px < x + width; px++)
            {
                yield return new Vector2(px, y - 1);
                yield return new Vector2(px, y + height);
            }
            for (int py = y; py < y + height; py++)
            {
                yield return new Vector2(x - 1, py);
                yield return new Vector2(x + width, py);
            }
        }

        /// <summary>
        /// 外枠を取得する
        /// </summary>
        /// <returns>外枠の位置</returns>
        public IEnumerable<Vector2> GetInnerEdge()
        {
            // Corner cells come from both the row loop and the column loop, so a 3 by 3 block
            // yields 12 positions for its 8 border cells.
            for (int px = x; px < x + width; px++)
            {
                yield return new Vector2(px, y);
                yield return new Vector2(px, y + height - 1);
            }
            for (int py = y; py < y + height; py++)
            {
                yield return new Vector2(x, py);
                yield return new Vector2(x + width - 1, py);
            }
        }

        /// <summary>
        /// 指定座標が領域内にあるか判定する
        /// </summary>
        /// <param name="pos">位置</param>
        /// <returns>領域内に含まれているときtrue</returns>
        public bool Contains(Vector2 pos)
        {
            // Uses half-open bounds on floats, so (0.5, 0.5) lies in (0,0,1,1) but (1, 0) does
            // not.
            return pos.x >= x && pos.x < x + width && pos.y >= y && pos.y < y + height;
        }

        /// <summary>
        /// 指定領域が領域内にあるか判定する
        /// </summary>
        /// <param name="area">領域</param>
        /// <returns>領域内に含まれているときtrue</returns>
        public bool Contains(RectArea area)
        {
            return x <= area.x && y <= area.y && maxX >= area.maxX && maxY >= area.maxY;
        }

        /// <summary>
        /// 領域の中心位置の距離取得する
        /// </summary>
        /// <param name="area">距離を測る対象の領域</param>
        /// <returns>距離</returns>
        public float Distance(RectArea area)
        {
            // Centres use float halves, so (0,0,2,2) and (3,0,2,2) have centres (1,1) and (4,1),
            // which are 3 apart.
            var a = new Vector2(x + width / 2f, y + height / 2f);
            var b = new Vector2(area.x + area.width / 2f, area.y + area.height / 2f);
            return Vector2.Distance(a, b);
        }

        public static RectArea GetRandomArea(Vector2 shape, RectArea randomRange, IEnumerable<RectArea> inviolableAreaes)
        {
            // Tries random positions for a block of the given size until none of the given areas
            // shares a cell with it, using the IArea overlap test.
            int attempts = 0;
            while (true)
            {
                // Unity's integer Random.Range excludes its maximum, so with range x 0, width 10
                // and shape width 3, the left edge is picked from 0 to 6.
                var x = Random.Range(randomRange.x, (int)(randomRange.x + randomRange.width - shape.x));
                var y = Random.Range(randomRange.y, (int)(randomRange.y + randomRange.height - shape.y));
                var result = new RectArea(x, y, (int)shape.x, (int)shape.y);
                int count = 0;
                var collided = false;
                foreach (var inviolableArea in inviolableAreaes)
                {
                    if (inviolableArea.IsCollided(result))
                    {
                        collided = true;
                        break;
                    }
                    ++count;
                    // Once more than 200 areas have passed for a single candidate, that candidate
                    // is logged and returned without checking the remaining areas.
                    if (count > 200)
                    {
                        new Logger("RectArea").Error("Random Rect Create Failed");
                        return result;
                    }
                }
                if (!collided)
                {
                    return result;
                }
                // After more than 200 colliding candidates, the last one is logged and returned
                // anyway, so the caller gets a block even when it overlaps.
                if (++attempts > 200)
                {
                    new Logger("RectArea").Error("Random Rect Create Failed");
                    return result;
                }
            }
        }
        public override string ToString()
        {
            return string.Format("rect({0}, {1}, {2}, {3})", x, y, width, height); ;
        }

        public static RectArea Combine(IEnumerable<RectArea> areas)
        {
            // Throws on an empty sequence. Combining the first element with itself leaves it
            // unchanged.
            var result = areas.First();
            foreach (var area in areas)
            {
                result = result.Combine(area);
            }
            return result;
        }

        public RectArea Combine(RectArea area)
        {
            // Returns the bounding box of both blocks, which can include cells in neither:
            // (0,0,1,1) and (3,2,1,1) give rect(0, 0, 4, 3).
            return FromMinMax(
                Mathf.Min(x, area.x),
                Mathf.Min(y, area.y),
                Mathf.Max(maxX, area.maxX),
                Mathf.Max(maxY, area.maxY)
                );
        }
        public static object GetSchema()
        {
            // The names and types match the keys read by the dictionary branch of Deserialize.
            var result = new Dictionary<string, System.Type>();
            result.Add("x", typeof(int));
            result.Add("y", typeof(int));
            result.Add("width", typeof(int));
            result.Add("height", typeof(int));
            return result;
        }
    }

}
