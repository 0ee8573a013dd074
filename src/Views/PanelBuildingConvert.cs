/*
 * An empty BasicPanel subclass whose only addition is the HideOthers attribute.
 */
using UnityEngine;
using Message;

namespace President.Views
{
    [HideOthers]
    public class PanelBuildingConvert : BasicPanel
    {
    }
}
