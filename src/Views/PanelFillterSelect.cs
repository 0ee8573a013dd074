/*
 * An empty BasicPanel subclass marked UnselectGrid.
 */
using UnityEngine;

namespace President.Views
{
    [UnselectGrid]
    public class PanelFillterSelect : BasicPanel
    {
    }
}
