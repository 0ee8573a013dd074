/*
 * A singleton whose camera GUIClip configures; it has no setup of its own.
 */
using UnityEngine;

public class GUIClipCamera  : Singleton<GUIClipCamera>
{
    protected override void Initialize()
    {

    }
}
