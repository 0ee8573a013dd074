/*
 * Grid region of Vector2 cells: membership test, connectedness flag and cell count.
 */
using UnityEngine;
using System.Collections.Generic;
namespace President.Models
{
    public interface IArea : IEnumerable<Vector2>
    {
        bool Contains(Vector2 pos);
        bool connected { get; }
        int Count { get; }
    }

}
