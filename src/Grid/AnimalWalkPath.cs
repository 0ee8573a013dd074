/*
 * Grid path variant that adds nothing to GridPath and keeps its four-neighbour moves.
 */
using UnityEngine;

namespace President.Grid
{
    public class AnimalWalkPath : GridPath
    {
    }
}
