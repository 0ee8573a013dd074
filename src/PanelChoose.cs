/*
 * Declares an empty Panel subclass that carries the UnselectGrid and IgnoreWhenNotReady
 * attributes.
 */
using UnityEngine;
using President;
using President.Views;

[UnselectGrid]
[IgnoreWhenNotReady]
public class PanelChoose : Panel { }
