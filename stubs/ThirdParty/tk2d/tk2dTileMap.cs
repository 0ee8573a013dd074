// Stand-in for 2D Toolkit's tk2dTileMap, written from the callers: its size in tiles, its
// partition size and its per-vertex colour channel. Build rebuilds meshes, of which there are none.
using UnityEngine;

public class tk2dTileMap : MonoBehaviour
{
	public int width = 128;
	public int height = 128;
	public int partitionSizeX = 32;
	public int partitionSizeY = 32;

	[SerializeField]
	tk2dRuntime.TileMap.ColorChannel colorChannel;

	public tk2dRuntime.TileMap.ColorChannel ColorChannel
	{
		get { return colorChannel; }
		set { colorChannel = value; }
	}

	public void Build()
	{
	}
}
