/*
 * A panel type with no members of its own; its behaviour comes from BasicPanel and its attributes.
 */
using UnityEngine;

namespace President.Views
{
    [IgnoreWhenNotReady]
    [UnselectGrid]
    public class PanelSecurityOff : BasicPanel
    {

    }
}
