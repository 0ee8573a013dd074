/*
 * Converts rectangles and points between absolute coordinates and coordinates relative to a
 * reference rectangle, builds a bounding rectangle from points, and mirrors a rectangle
 * vertically.
 */
using UnityEngine;
using System.Collections.Generic;

namespace President
{
    public static class RectExtensions
    {
        public static Rect Normalize(this Rect rect, Rect target)
        {
            // PointToNormalized clamps to 0..1, so any part of target outside rect is cut to its
            // edges. For example, rect (0,0,200,100) maps the point (50,25) to (0.25,0.25).
            Vector2 min = Rect.PointToNormalized(rect, target.min);
            Vector2 max = Rect.PointToNormalized(rect, target.max);
            return Rect.MinMaxRect(min.x, min.y, max.x, max.y);
        }

        public static Vector2 Normalize(this Rect rect, Vector2 pos)
        {
            return Rect.PointToNormalized(rect, pos);
        }

        public static Rect Denormalize(this Rect rect, Rect target)
        {
            Vector2 min = Rect.NormalizedToPoint(rect, target.min);
            Vector2 max = Rect.NormalizedToPoint(rect, target.max);
            return Rect.MinMaxRect(min.x, min.y, max.x, max.y);
        }

        public static Vector2 Denormalize(this Rect rect, Vector2 pos)
        {
            return Rect.NormalizedToPoint(rect, pos);
        }

        public static Rect ToMinMaxRect(this IEnumerable<Vector2> points)
        {
            // Each selector yields the point holding the extreme x or y, and only that one
            // coordinate is used. The points sequence is enumerated four times.
            Vector2 min_x = points.MinOrDefault(x => x.x);
            Vector2 max_x = points.MaxOrDefault(x => x.x);
            Vector2 min_y = points.MinOrDefault(x => x.y);
            Vector2 max_y = points.MaxOrDefault(x => x.y);

            return new Rect(min_x.x, min_y.y, max_x.x - min_x.x, max_y.y - min_y.y);
        }

        public static Rect VFlip(this Rect rect, Rect target)
        {
            // Example: with rect spanning y 0..100 and target at y 10 with height 20 (yMax 30),
            // the result sits at y 70.
            var dist = rect.yMax - target.yMax;
            return new Rect(
                target.xMin,
                dist,
                target.width,
                target.height
               );
        }
    }
}
