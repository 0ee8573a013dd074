// Stand-in for 2D Toolkit's tk2dSpriteCollectionSize, written from the callers: how many world
// units one texture pixel covers when a collection is made from a texture at run time.
public class tk2dSpriteCollectionSize
{
	internal float unitsPerPixel;

	tk2dSpriteCollectionSize(float unitsPerPixel)
	{
		this.unitsPerPixel = unitsPerPixel;
	}

	/// <summary>One pixel is one unit, as a pixel-perfect tk2dCamera shows it.</summary>
	public static tk2dSpriteCollectionSize Default()
	{
		return new tk2dSpriteCollectionSize(1f);
	}

	/// <summary>A camera of this orthographic size shows targetHeight pixels over its height.</summary>
	public static tk2dSpriteCollectionSize Explicit(float orthoSize, float targetHeight)
	{
		return new tk2dSpriteCollectionSize(2f * orthoSize / targetHeight);
	}
}
