// Stand-in for 2D Toolkit's tk2dUIMask (a depth mask for UI), written from the callers, who only
// move it: it masks nothing, since nothing is drawn.
using UnityEngine;

public class tk2dUIMask : MonoBehaviour
{
}
