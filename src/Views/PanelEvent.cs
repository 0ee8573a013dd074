/*
 * An empty Panel subclass marked UnselectGrid and IgnoreWhenNotReady.
 */
using UnityEngine;
using President.ViewModels;
using President.Models;
using President.Models.Defs;

namespace President.Views
{
    [UnselectGrid]
    [IgnoreWhenNotReady]
    public class PanelEvent : Panel
    {
    }
}
