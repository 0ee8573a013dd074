// Stand-in for 2D Toolkit's tk2dSpriteCollectionData (a sprite atlas), written from the callers:
// the sprite definitions, the atlas material and the lookup of a sprite id by name.
using UnityEngine;

public class tk2dSpriteCollectionData : MonoBehaviour
{
	public tk2dSpriteDefinition[] spriteDefinitions = new tk2dSpriteDefinition[0];
	public Material material;

	/// <summary>The index of the first sprite so named, or 0 when there is none.</summary>
	public int GetSpriteIdByName(string name)
	{
		int id = FindSpriteId(name);
		return id < 0 ? 0 : id;
	}

	internal int FindSpriteId(string name)
	{
		for (int i = 0; i < spriteDefinitions.Length; i++)
		{
			if (spriteDefinitions[i] != null && spriteDefinitions[i].name == name)
			{
				return i;
			}
		}
		return -1;
	}
}
