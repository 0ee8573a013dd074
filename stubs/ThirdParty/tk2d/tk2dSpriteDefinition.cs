// Stand-in for 2D Toolkit's tk2dSpriteDefinition, written from the callers: one sprite of a
// collection, with its name and bounds (boundsData = trimmed centre and size, untrimmedBoundsData
// = the same for the whole source rectangle), in sprite-local units.
using UnityEngine;

public class tk2dSpriteDefinition
{
	public string name;
	public Vector3[] boundsData = new Vector3[] { Vector3.zero, Vector3.zero };
	public Vector3[] untrimmedBoundsData = new Vector3[] { Vector3.zero, Vector3.zero };

	public Bounds GetUntrimmedBounds()
	{
		return new Bounds(untrimmedBoundsData[0], untrimmedBoundsData[1]);
	}
}
