/*
 * Plain data object holding one grid position and no behaviour.
 */
#pragma warning disable 0219
#pragma warning disable 0414

using President.Models;
using UnityEngine;

namespace President.Grid
{
    public class Field
    {
        public Vector2 pos;
    }
}
