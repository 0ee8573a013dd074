/*
 * Declares a scene-wide singleton component reached through SingletonBehaviour<GridSelector>.
 */
using UnityEngine;
using President;

namespace President.Grid
{
    public class GridSelector : SingletonBehaviour<GridSelector>
    {
    }
    
}
